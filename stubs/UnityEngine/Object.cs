// Stand-in for the Unity engine: Object (the base of engine objects) and the inspector attributes.
using System;

namespace UnityEngine {

	public class Object {
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static void Destroy(Object obj) {
			Host.destroy(obj);
		}

		/// <summary>Builds a new live copy of a prefab template (see Host.RegisterPrefab).</summary>
		public static Object Instantiate(Object original) {
			return Host.build(((GameObject)original).prefab);
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null, bNull = (object)b == null;
			if (aNull || bNull) {
				return aNull ? bNull || b.destroyed : a.destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override string ToString() {
			return name;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
