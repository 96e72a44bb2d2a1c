// Stand-in for the Unity engine: legacy Animation with clips that have a length, named events and at most a
// straight local-position move (no curves).
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode { Once = 1, Loop = 2, ClampForever = 8 }

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		/// <summary>Seconds; settable in the stand-in (the engine reads it from the asset).</summary>
		public float length;
		/// <summary>Once plays to the end and stops; Loop wraps and fires the events again; ClampForever
		/// stays playing at the end.</summary>
		public WrapMode wrapMode = WrapMode.Once;
		/// <summary>How far the clip moves its object's local position from time 0 to its end; settable in
		/// the stand-in (the engine reads curves from the asset).</summary>
		public Vector3 localMove;

		public void AddEvent(AnimationEvent evt) {
			events.Add(evt);
			events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class AnimationState {
		internal bool fresh;    // just started: an event right at the start time fires too
		internal Vector3 from;  // the local position at the clip's time 0

		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed = 1f;
		public float time;
		public bool enabled;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / clip.length; } set { time = value * clip.length; } }
	}

	public class Animation : Behaviour {
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		/// <summary>The default clip; setting it also adds it under its own name.</summary>
		public AnimationClip clip {
			get { return defaultClip; }
			set {
				defaultClip = value;
				if (this[value.name] == null) {
					AddClip(value, value.name);
				}
			}
		}

		public AnimationState this[string name] {
			get { return states.Find(s => s.name == name); }
		}

		/// <summary>The object's local position now is the clip's pose at time 0.</summary>
		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { clip = clip, name = newName, from = transform.localPosition });
		}

		public bool Play() {
			return Play(defaultClip.name);
		}

		/// <summary>Stops the other clips; a clip already playing goes on without rewinding.
		/// With a negative speed a clip started at 0 plays backwards from its end.</summary>
		public bool Play(string animation) {
			AnimationState st = this[animation];
			if (st == null) {
				return false;
			}
			foreach (AnimationState s in states) {
				if (s != st) {
					stop(s);
				}
			}
			if (!st.enabled) {
				st.enabled = true;
				st.fresh = true;
				if (st.speed < 0 && st.time == 0) {
					st.time = st.length;
				}
			}
			return true;
		}

		public void Stop() {
			foreach (AnimationState s in states) {
				stop(s);
			}
		}

		static void stop(AnimationState s) {
			s.enabled = false;
			s.time = 0;
		}

		/// <summary>Advances the playing clips by dt * speed, moves the object to their new time and sends the
		/// events passed.</summary>
		internal void step(float dt) {
			List<string> fired = new List<string>();
			foreach (AnimationState s in states.ToArray()) {
				if (s.enabled) {
					advance(s, dt, fired);
				}
			}
			foreach (string f in fired) {
				gameObject.SendMessage(f);
			}
		}

		void advance(AnimationState s, float dt, List<string> fired) {
			float d = dt * s.speed;
			if (d == 0) {
				return;
			}
			float t0 = s.time, t1 = t0 + d, len = s.length;
			bool fromStart = s.fresh;
			s.fresh = false;
			if (s.clip.wrapMode == WrapMode.Loop && len > 0) {
				for (; t1 >= len; t1 -= len, t0 = 0, fromStart = true) {
					collect(s, t0, len, fromStart, fired);
				}
				for (; t1 < 0; t1 += len, t0 = len, fromStart = true) {
					collect(s, t0, 0, fromStart, fired);
				}
				collect(s, t0, t1, fromStart, fired);
				s.time = t1;
			} else {
				bool end = t1 >= len || t1 <= 0;
				t1 = Mathf.Clamp(t1, 0, len);
				collect(s, t0, t1, fromStart, fired);
				if (end && s.clip.wrapMode != WrapMode.ClampForever) {
					stop(s);
				} else {
					s.time = t1;
				}
			}
			if (s.clip.localMove != Vector3.zero && t1 != t0) {
				transform.localPosition = s.from + s.clip.localMove * (t1 / len);
			}
		}

		// Events passed going from a to b (either direction); one exactly at a only when just started.
		static void collect(AnimationState s, float a, float b, bool fromStart, List<string> fired) {
			foreach (AnimationEvent e in s.clip.events) {
				bool passed = b >= a
					? (e.time > a || (fromStart && e.time == a)) && e.time <= b
					: (e.time < a || (fromStart && e.time == a)) && e.time >= b;
				if (passed) {
					fired.Add(e.functionName);
				}
			}
		}
	}
}
