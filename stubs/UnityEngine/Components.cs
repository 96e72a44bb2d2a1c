// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, colliders, rigidbody, renderer, material, camera.
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode { Impulse }

	public class Component : Object {
		internal bool awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	/// <summary>The engine calls Awake, Start, FixedUpdate, OnCollisionEnter, OnDestroy by name (see Host).</summary>
	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Collision {
		public Transform transform;
		public GameObject gameObject;
		public Collider collider;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		/// <summary>World box: position + center, size scaled by lossyScale.</summary>
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector3 world = Vector3.Scale(size, s);
				world = new Vector3(Mathf.Abs(world.x), Mathf.Abs(world.y), Mathf.Abs(world.z));
				return new Bounds(transform.position + Vector3.Scale(center, s), world);
			}
		}
	}

	/// <summary>Velocity moves the object each fixed step unless kinematic; gravity is not simulated.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }

		/// <summary>Only impulses are used: the velocity changes by the force (mass 1).</summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public class Renderer : Component {
		Material shared = new Material();
		bool own;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }

		/// <summary>As in the engine: the first read makes this renderer its own copy.</summary>
		public Material material {
			get {
				if (!own) {
					shared = new Material(shared);
					own = true;
				}
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class Material : Object {
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() {
		}

		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
		}
	}

	public class Camera : Behaviour {
		public float depth;

		/// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Host.live) {
					Camera cam = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (cam != null && cam.enabled) {
						return cam;
					}
				}
				return null;
			}
		}
	}

	public class TextAsset : Object {
		public string text { get; set; }
	}
}
