// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> prefab;    // set on a prefab template: the builder Instantiate runs
		bool self = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.live.Add(this);
		}

		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy {
			get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Old API: get = activeSelf, set = SetActive.</summary>
		public bool active { get { return self; } set { SetActive(value); } }

		public void SetActive(bool value) {
			self = value;
			Host.awakeTree(this);
		}

		public T AddComponent<T>() where T : Component {
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			Host.awakeTree(this);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>Calls the method of that name on every MonoBehaviour here, enabled or not.</summary>
		public void SendMessage(string methodName) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) {
					Host.call(c, methodName, null);
				}
			}
		}

		/// <summary>"/A/B/C" walks from a root named A; a plain name is the first object so named.
		/// Only active objects are found.</summary>
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.live) {
				if ((rooted && go.transform.parent != null) || go.name != parts[0]) {
					continue;
				}
				Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy) {
					return t.gameObject;
				}
			}
			return null;
		}
	}
}
