// Stand-in for the Unity engine: Transform (positions are not rotated by parents; euler angles add up).
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space { World, Self }

	public class Transform : Component {
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localEuler;

		internal Transform() {
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Kept and read back in [0, 360).</summary>
		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = normalize(value); } }

		public Vector3 lossyScale {
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set {
				if (parentT == null) {
					localPosition = value;
				} else {
					Vector3 d = value - parentT.position, s = parentT.lossyScale;
					localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}

		public Vector3 eulerAngles {
			get { return parentT == null ? localEuler : normalize(parentT.eulerAngles + localEuler); }
			set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
		}

		/// <summary>Setting keeps the local values (like SetParent(p, false)).</summary>
		public Transform parent {
			get { return parentT; }
			set {
				if (parentT != null) {
					parentT.children.Remove(this);
				}
				parentT = value;
				if (value != null) {
					value.children.Add(this);
				}
				Host.awakeTree(gameObject);
			}
		}

		public Transform root {
			get { return parentT == null ? this : parentT.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		/// <summary>Relative path "a/b"; inactive children are found too.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) {
					return null;
				}
			}
			return t;
		}

		public void Translate(Vector3 translation) {
			position += translation;
		}

		/// <summary>
		/// relativeTo is ignored here, and so is the object's rotation. In Unity, Space.Self (also
		/// the default of the one-argument form) moves along the object's rotated axes. This stub
		/// always adds the vector to the world position.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo) {
			position += translation;
		}

		public void Rotate(Vector3 eulers) {
			localEulerAngles += eulers;
		}

		public void Rotate(Vector3 eulers, Space relativeTo) {
			localEulerAngles += eulers;
		}

		static Vector3 normalize(Vector3 e) {
			return new Vector3(angle(e.x), angle(e.y), angle(e.z));
		}

		static float angle(float a) {
			a %= 360f;
			if (a < 0) {
				a += 360f;
			}
			return a >= 360f ? 0 : a;
		}
	}
}
