// Stand-in for the Unity engine: the host side (scenes, prefabs, fixed steps, messages, collisions, mouse).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		internal static readonly List<GameObject> live = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static int building;    // > 0 while a scene or prefab builder runs: Awake waits for it
		static bool stepping;
		static string pendingLevel;

		/// <summary>After each step's behaviours, collisions and animations (tween hooks).</summary>
		public static event Action stepped;
		/// <summary>Before the objects of the current scene are destroyed by LoadScene.</summary>
		public static event Action sceneUnloading;

		public static Action<string> log = Console.WriteLine;
		public static string prefsFolder = ".";
		/// <summary>Set by Application.Quit: the player ends.</summary>
		public static bool quit { get; internal set; }

		/// <summary>Every live object (a copy; prefab templates are not in it).</summary>
		public static IEnumerable<GameObject> objects { get { return live.ToArray(); } }

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build) {
			prefabs[path] = build;
			templates.Remove(path);
		}

		/// <summary>Destroys the scene's objects, runs the builder,
		/// then the Awakes, then the pending Starts.</summary>
		public static void LoadScene(string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' is not registered");
				return;
			}
			if (sceneUnloading != null) {
				sceneUnloading();
			}
			foreach (GameObject go in live.ToArray()) {
				if (go.transform.parent == null) {
					destroy(go);
				}
			}
			Application.loadedLevelName = name;
			building++;
			try {
				build();
			} finally {
				building--;
			}
			awakeAll();
			startAll();
		}

		/// <summary>n fixed steps: Starts, FixedUpdate, rigidbody motion, collisions, animations,
		/// stepped hooks, then a LoadLevel called during the step.</summary>
		public static void Step(int n = 1) {
			for (int i = 0; i < n; i++) {
				stepping = true;
				try {
					Time.time += Time.fixedDeltaTime;
					startAll();
					foreach (MonoBehaviour b in all<MonoBehaviour>()) {
						if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) {
							call(b, "FixedUpdate", null);
						}
					}
					foreach (Rigidbody rb in all<Rigidbody>()) {
						if (!rb.isKinematic) {
							rb.transform.position += rb.velocity * Time.fixedDeltaTime;
						}
					}
					collide();
					foreach (Animation a in all<Animation>()) {
						if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) {
							a.step(Time.fixedDeltaTime);
						}
					}
					if (stepped != null) {
						stepped();
					}
				} finally {
					stepping = false;
					Input.pressed = Input.released = false;
				}
				if (pendingLevel != null) {
					string level = pendingLevel;
					pendingLevel = null;
					LoadScene(level);
				}
			}
		}

		public static void SetMouse(float x, float y, bool down) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.pressed |= down && !Input.held;
			Input.released |= !down && Input.held;
			Input.held = down;
		}

		/// <summary>For tests: destroys every object, forgets scenes, prefabs, time, mouse, and the loaded PlayerPrefs.</summary>
		public static void Reset() {
			if (sceneUnloading != null) sceneUnloading();
			foreach (GameObject go in live.ToArray()) {
				if (go.transform.parent == null) {
					destroy(go);
				}
			}
			scenes.Clear();
			prefabs.Clear();
			templates.Clear();
			live.Clear();
			touching.Clear();
			building = 0;
			stepping = false;
			pendingLevel = null;
			quit = false;
			Time.time = 0;
			Application.loadedLevelName = "";
			Input.mousePosition = Vector3.zero;
			Input.held = Input.pressed = Input.released = false;
			PlayerPrefs.forget();
		}

		internal static void loadLevel(string name) {
			if (stepping) {
				pendingLevel = name;
			} else {
				LoadScene(name);
			}
		}

		/// <summary>The inactive template of a registered prefab, built once; not live.</summary>
		internal static GameObject template(string path) {
			GameObject t;
			Func<GameObject> build;
			if (!templates.TryGetValue(path, out t) && prefabs.TryGetValue(path, out build)) {
				building++;
				try {
					t = build();
				} finally {
					building--;
				}
				t.SetActive(false);
				t.prefab = build;
				forgetTree(t);
				templates[path] = t;
			}
			return t;
		}

		static void forgetTree(GameObject go) {
			live.Remove(go);
			foreach (Transform child in go.transform.children) {
				forgetTree(child.gameObject);
			}
		}

		/// <summary>Runs a prefab builder for a new live object; its Awakes run when it returns.</summary>
		internal static GameObject build(Func<GameObject> builder) {
			GameObject go;
			building++;
			try {
				go = builder();
			} finally {
				building--;
			}
			awakeAll();
			return go;
		}

		internal static void destroy(Object obj) {
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) {
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				}
				destroyTree(go);
				live.RemoveAll(g => g.destroyed);
			} else if (c != null) {
				c.gameObject.components.Remove(c);
				destroyComponent(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void destroyTree(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components.ToArray()) {
				destroyComponent(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				destroyTree(child.gameObject);
			}
		}

		static void destroyComponent(Component c) {
			c.destroyed = true;
			if (c.awoken && c is MonoBehaviour) {
				call(c, "OnDestroy", null);
			}
		}

		/// <summary>Awake for the not yet awoken components of go and its children that are active
		/// in hierarchy; waits while a builder runs.</summary>
		internal static void awakeTree(GameObject go) {
			if (building > 0 || !go.activeInHierarchy) {
				return;
			}
			wake(go);
			foreach (Transform child in go.transform.children.ToArray()) {
				awakeTree(child.gameObject);
			}
		}

		static void awakeAll() {
			if (building > 0) {
				return;
			}
			foreach (GameObject go in live.ToArray()) {
				if (go.activeInHierarchy) {
					wake(go);
				}
			}
		}

		static void wake(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) {
					return;
				}
				if (!c.awoken && !c.destroyed) {
					c.awoken = true;
					if (c is MonoBehaviour) {
						call(c, "Awake", null);
					}
				}
			}
		}

		static void startAll() {
			foreach (MonoBehaviour b in all<MonoBehaviour>()) {
				if (!b.destroyed && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) {
					b.started = true;
					call(b, "Start", null);
				}
			}
		}

		/// <summary>Components of type T on live objects that are active in hierarchy (a snapshot).</summary>
		static List<T> all<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (GameObject go in live) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is T) {
							list.Add((T)c);
						}
					}
				}
			}
			return list;
		}

		/// <summary>Pairs of enabled BoxColliders on active objects whose bounds begin to overlap:
		/// OnCollisionEnter on both objects.</summary>
		static void collide() {
			List<BoxCollider> boxes = all<BoxCollider>().FindAll(b => b.enabled);
			List<Bounds> bounds = boxes.ConvertAll(b => b.bounds);
			int[] order = new int[boxes.Count];
			for (int i = 0; i < order.Length; i++) {
				order[i] = i;
			}
			Array.Sort(order, (p, q) => bounds[p].min.z.CompareTo(bounds[q].min.z));
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			List<(BoxCollider, BoxCollider)> enters = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < order.Length; i++) {
				Bounds a = bounds[order[i]];
				for (int j = i + 1; j < order.Length && bounds[order[j]].min.z <= a.max.z; j++) {
					BoxCollider p = boxes[order[i]], q = boxes[order[j]];
					if (p.gameObject == q.gameObject || !a.Intersects(bounds[order[j]])) {
						continue;
					}
					var pair = p.id < q.id ? (p, q) : (q, p);
					now.Add(pair);
					if (!touching.Contains(pair)) {
						enters.Add(pair);
					}
				}
			}
			touching = now;
			foreach (var pair in enters) {
				hit(pair.Item1, pair.Item2);
				hit(pair.Item2, pair.Item1);
			}
		}

		static void hit(Collider self, Collider other) {
			Collision info = new Collision { transform = other.transform, gameObject = other.gameObject, collider = other };
			foreach (Component c in self.gameObject.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) {
					call(c, "OnCollisionEnter", info);
				}
			}
		}

		/// <summary>Calls the instance method of that name (any visibility, inherited too) taking no
		/// argument, or taking arg when arg is given. Missing: nothing happens.</summary>
		internal static void call(Component target, string name, object arg) {
			MethodInfo m;
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType) {
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						ParameterInfo[] ps = mi.GetParameters();
						if (mi.Name == name && (ps.Length == 0 || (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))) {
							m = mi;
							break;
						}
					}
				}
				methods[(type, name)] = m;
			}
			if (m != null) {
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
		}
	}
}
