// Stand-in for the Unity engine: Time, Application, Screen, SystemInfo, Input, Debug, LayerMask, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	public static class Time {
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; internal set; }
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Deferred to the end of the current step when called inside Host.Step.</summary>
		public static void LoadLevel(string name) {
			Host.loadLevel(name);
		}

		public static void Quit() {
			Host.log("Application.Quit");
			Host.quit = true;
		}

		public static void OpenURL(string url) {
			Host.log("Application.OpenURL " + url);
		}
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>Settable by the host.</summary>
	public static class SystemInfo {
		public static string deviceModel = "PC";
		public static int systemMemorySize = 2048;
		public static int processorCount = Environment.ProcessorCount;
	}

	/// <summary>Set by Host.SetMouse; a press or release shows for the next step only.</summary>
	public static class Input {
		internal static bool held, pressed, released;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
	}

	public static class Debug {
		public static void Log(object message) { Host.log("" + message); }
		public static void LogError(object message) { Host.log("Error: " + message); }
	}

	public struct LayerMask {
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		/// <summary>A stable number per name; user layers from 8 on.</summary>
		public static int NameToLayer(string layerName) {
			int n;
			if (!layers.TryGetValue(layerName, out n)) {
				n = layers[layerName] = layers.Count + 7;
			}
			return n;
		}
	}

	/// <summary>Kept in Host.prefsFolder/PlayerPrefs.prefs, read on first use (again when the folder
	/// changes), written by Save().</summary>
	public static class PlayerPrefs {
		class Data {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Data data;
		static string loadedFrom;

		static string file { get { return Path.Combine(Host.prefsFolder, "PlayerPrefs.prefs"); } }

		static Data prefs {
			get {
				if (data == null || loadedFrom != Host.prefsFolder) {
					loadedFrom = Host.prefsFolder;
					data = File.Exists(file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(file)) : new Data();
				}
				return data;
			}
		}

		internal static void forget() {
			data = null;
		}

		public static int GetInt(string key, int defaultValue) {
			int v;
			return prefs.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			prefs.strings.Remove(key);
			prefs.ints[key] = value;
		}

		public static string GetString(string key, string defaultValue) {
			string v;
			return prefs.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) {
			prefs.ints.Remove(key);
			prefs.strings[key] = value;
		}

		public static void DeleteAll() {
			prefs.ints.Clear();
			prefs.strings.Clear();
		}

		public static void Save() {
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public static class Resources {
		/// <summary>A registered prefab's template, else Resources/&lt;path&gt;.json or .txt beside the
		/// program as a TextAsset, else null.</summary>
		public static Object Load(string path) {
			GameObject template = Host.template(path);
			if (template != null) {
				return template;
			}
			foreach (string ext in new[] { ".json", ".txt" }) {
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(f)) {
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
				}
			}
			return null;
		}
	}
}
