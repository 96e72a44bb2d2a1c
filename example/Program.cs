// Stands in for the engine's player: starts MainMenuUI and runs the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Program
{
	/// <summary>
	/// Scenes loaded so far: a step or a tap that changes it has loaded one.
	/// </summary>
	static int loads;

	static Program()
	{
		Host.sceneUnloading += () => loads++;
	}

	public static void Main()
	{
		Host.prefsFolder = Directory.GetCurrentDirectory();
		Scenes.registerAll();
		Host.LoadScene("MainMenuUI");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (args.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			if (args[0] == "quit")
			{
				break;
			}
			try
			{
				run(args);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
			if (Host.quit)
			{
				break;
			}
		}
		// As the engine does on quit: the save data is written out.
		PlayerPrefs.Save();
	}

	static void run(string[] args)
	{
		switch (args[0])
		{
		case "click":
			click(args[1]);
			break;
		case "step":
			int n = int.Parse(args[1]);
			step(n);
			Console.WriteLine("stepped " + n + ", time " + Time.time.ToString("0.00") + " s");
			break;
		case "drag":
			drag(float.Parse(args[1]), float.Parse(args[2]), float.Parse(args[3]), float.Parse(args[4]));
			break;
		case "show":
			show();
			break;
		default:
			Console.WriteLine("commands: click NAME, step N, drag X1 Y1 X2 Y2, show, quit");
			break;
		}
	}

	/// <summary>
	/// Fixed steps one by one, telling when a step has loaded another scene.
	/// </summary>
	static void step(int n)
	{
		for (int i = 0; i < n; i++)
		{
			int before = loads;
			Host.Step();
			tellLoaded(before);
		}
	}

	static void tellLoaded(int before)
	{
		if (loads != before)
		{
			Console.WriteLine("scene " + Application.loadedLevelName + " loaded");
		}
	}

	/// <summary>
	/// Taps the active button of that name; one in a shown popup comes first, as it lies on top. A tap
	/// presses the mouse at the button for a step and releases it for a step, then the button clicks.
	/// </summary>
	public static bool click(string name)
	{
		List<GameObject> found = Host.objects.Where(go => go.name == name && go.activeInHierarchy
			&& go.GetComponent<UIEventTrigger>() != null && !covered(go)).ToList();
		if (found.Count == 0)
		{
			Console.WriteLine("no active button " + name);
			return false;
		}
		GameObject button = found.LastOrDefault(inPopup) ?? found[0];
		// The UI lays out 854x480 around its centre, scaled to the screen.
		Vector3 at = button.transform.position;
		float x = (427 + at.x) * Screen.width / 854f, y = (240 + at.y) * Screen.height / 480f;
		Host.SetMouse(x, y, true);
		step(1);
		Host.SetMouse(x, y, false);
		step(1);
		// Taken before the tap, which may load another scene and so destroy the button.
		string clicked = path(button.transform);
		int before = loads;
		bool done = UICamera.click(button);
		Console.WriteLine((done ? "clicked " : "ignored (collider off) ") + clicked);
		tellLoaded(before);
		return done;
	}

	/// <summary>
	/// A level button b_s of a page whose scene lock (ScrollLevel/Lock/Level b) is shown: the lock lies
	/// over it and takes the tap.
	/// </summary>
	static bool covered(GameObject button)
	{
		Transform levels = button.transform.parent;
		Transform sceneLock = levels == null || levels.name != "levels" ? null
			: levels.parent.Find("Lock/Level" + button.name.Split('_')[0]);
		return sceneLock != null && sceneLock.gameObject.activeInHierarchy;
	}

	static bool inPopup(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<BasePopupUI>() != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Mouse down at the start, five moves to the end, then up: one step each.
	/// </summary>
	static void drag(float x1, float y1, float x2, float y2)
	{
		Host.SetMouse(x1, y1, true);
		step(1);
		for (int i = 1; i <= 5; i++)
		{
			Host.SetMouse(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5, true);
			step(1);
		}
		Host.SetMouse(x2, y2, false);
		step(1);
		Console.WriteLine("dragged (" + x1 + ", " + y1 + ") to (" + x2 + ", " + y2 + ") in 7 steps");
	}

	static void show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		List<GameObject> live = Host.objects.Where(go => go.activeInHierarchy).ToList();
		List<string> popups = live.Where(go => go.GetComponent<BasePopupUI>() != null || go.GetComponent<Loading>() != null)
			.Select(go => go.name).ToList();
		Console.WriteLine("popups: " + (popups.Count == 0 ? "none" : string.Join(", ", popups)));
		string gold = null;
		foreach (GameObject go in live)
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label == null)
			{
				continue;
			}
			Console.WriteLine("label " + path(go.transform) + ": " + label.text);
			if (gold == null && go.name == "Text" && go.transform.parent.name == "Coin")
			{
				gold = label.text;
			}
		}
		Console.WriteLine("gold (Coin label): " + (gold ?? "none in this scene") + ", stars: " + LocalDB.totalStar
			+ ", car: " + LocalDB.curCarIdx + ", weapon: " + LocalDB.curWeaponIdx);
		if (PlayerCar.instance != null)
		{
			Vector3 p = PlayerCar.instance.transform.position;
			Console.WriteLine("car lives: " + PlayerCar.instance.lives + ", position: (" + p.x.ToString("0.00") + ", "
				+ p.y.ToString("0.00") + ", " + p.z.ToString("0.00") + ")");
		}
	}

	static string path(Transform t)
	{
		return t.parent == null ? "/" + t.name : path(t.parent) + "/" + t.name;
	}
}
