// Stand-in for the Unity engine (UnityEngine 4.x): Animation, AnimationClip, AnimationEvent, AnimationState, WrapMode
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal float m_Length;
		internal WrapMode m_Wrap;
		public float length { get { return m_Length; } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(new AnimationEvent { functionName = evt.functionName, time = evt.time }); }
		internal AnimationClip Copy(string newName)
		{
			var c = new AnimationClip { name = newName, m_Length = m_Length, m_Wrap = m_Wrap };
			c.m_Events.AddRange(m_Events);
			return c;
		}
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal float m_Time;
		internal bool m_Playing, m_Fresh;
		internal int m_Run;
		public string name;
		public float speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return m_Clip.length; } }
		public float normalizedTime {
			get { return m_Clip.length > 0f ? m_Time / m_Clip.length : 0f; }
			set { m_Time = value * m_Clip.length; }
		}
		internal AnimationState(string n, AnimationClip c) { name = n; m_Clip = c; }
	}

	// Holds clips by name: the asset table's clips of the classes its object carries (RegisterClip, the first of a class
	// being the default clip that Play() plays) and those the code adds; any other name is missing (GetClip null, Play false).
	// A playing clip advances by Time.deltaTime × speed after the frame's Updates; its AnimationEvents fire on the object's
	// MonoBehaviours as their time is passed; it plays until its end (Once) or again from the start (Loop).
	public class Animation : Behaviour
	{
		static readonly Dictionary<Type, List<AnimationClip>> s_Assets = new Dictionary<Type, List<AnimationClip>>();
		static readonly List<Animation> s_Playing = new List<Animation>();
		List<AnimationState> m_List;
		Animation m_Owner;
		AnimationState m_Queued;

		/// <summary>The asset table: the Animation of an object carrying owner holds this clip.</summary>
		public static void RegisterClip(Type owner, string name, float length, WrapMode wrapMode, params (string function, float time)[] events)
		{
			if (!s_Assets.TryGetValue(owner, out List<AnimationClip> clips)) s_Assets[owner] = clips = new List<AnimationClip>();
			clips.RemoveAll(c => c.name == name);
			var clip = new AnimationClip { name = name, m_Length = length, m_Wrap = wrapMode };
			foreach (var e in events) clip.m_Events.Add(new AnimationEvent { functionName = e.function, time = e.time });
			clips.Add(clip);
		}

		// a copy made by Instantiate shares the list with its original until it first touches it
		List<AnimationState> States {
			get {
				if (!ReferenceEquals(m_Owner, this)) {
					m_List = m_List == null ? new List<AnimationState>()
						: m_List.ConvertAll(s => new AnimationState(s.name, s.m_Clip) { speed = s.speed, wrapMode = s.wrapMode });
					m_Owner = this;
					m_Queued = null;
				}
				return m_List;
			}
		}

		IEnumerable<AnimationClip> Assets()
		{
			foreach (Component c in gameObject.m_Components)
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					if (s_Assets.TryGetValue(t, out List<AnimationClip> clips))
						foreach (AnimationClip clip in clips) yield return clip;
		}

		AnimationState Find(string name)
		{
			AnimationState s = States.Find(x => x.name == name);
			if (s != null || gameObject == null) return s;
			AnimationClip asset = Assets().FirstOrDefault(c => c.name == name);
			if (asset != null) States.Add(s = new AnimationState(name, asset.Copy(name)));
			return s;
		}

		public AnimationState this[string name] { get { return Find(name); } }
		public AnimationClip GetClip(string name) { return Find(name)?.m_Clip; }
		public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			States.Add(new AnimationState(newName, clip.Copy(newName)));
		}

		public bool isPlaying { get { return States.Any(s => s.m_Playing); } }
		public bool IsPlaying(string name) { AnimationState s = States.Find(x => x.name == name); return s != null && s.m_Playing; }

		public bool Play() { AnimationClip first = gameObject == null ? null : Assets().FirstOrDefault(); return first != null && Play(first.name); }
		/// <summary>Stops the others; a clip already playing goes on from where it is, as in Unity.</summary>
		public bool Play(string name)
		{
			AnimationState s = Find(name);
			if (s == null || !gameObject.activeInHierarchy) return false;
			foreach (AnimationState o in States) if (o != s) Halt(o);
			m_Queued = null;
			if (!s.m_Playing) { s.m_Playing = true; s.m_Time = 0f; s.m_Fresh = true; s.m_Run++; }
			if (!s_Playing.Contains(this)) s_Playing.Add(this);
			return true;
		}
		/// <summary>Plays the clip once the one playing has ended.</summary>
		public AnimationState PlayQueued(string name)
		{
			AnimationState s = Find(name);
			if (s != null && isPlaying) m_Queued = s;
			else if (s != null) Play(name);
			return s;
		}

		public void Stop() { foreach (AnimationState s in States) Halt(s); m_Queued = null; }
		public void Stop(string name) { AnimationState s = States.Find(x => x.name == name); if (s != null) Halt(s); }
		static void Halt(AnimationState s) { s.m_Playing = false; s.m_Time = 0f; }

		/// <summary>The frame's animation step (after Update, as in Unity).</summary>
		internal static void Advance(float dt)
		{
			foreach (Animation a in s_Playing.ToArray()) {
				if (a.m_Destroyed || a.gameObject == null || a.gameObject.m_Destroyed) { s_Playing.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				foreach (AnimationState s in a.States.Where(x => x.m_Playing).ToList()) a.Step(s, dt * s.speed);
				if (!a.isPlaying && a.m_Queued != null) a.Play(a.m_Queued.name);
				if (!a.isPlaying) s_Playing.Remove(a);
			}
		}
		internal static void Clear() { s_Playing.Clear(); }

		void Step(AnimationState s, float dt)
		{
			float from = s.m_Time, to = from + dt, len = s.m_Clip.length;
			bool start = s.m_Fresh;
			s.m_Fresh = false;
			int run = s.m_Run;
			// an event's handler may stop the clip or play it anew: then this step ends
			while (s.m_Playing && s.m_Run == run) {
				float end = Mathf.Min(to, len);
				foreach (AnimationEvent e in s.m_Clip.m_Events.Where(e => (e.time > from || (start && e.time == from)) && e.time <= end).OrderBy(e => e.time).ToList())
					if (s.m_Playing && s.m_Run == run && !gameObject.m_Destroyed) gameObject.SendMessageToComponents(e.functionName, null);
				if (!s.m_Playing || s.m_Run != run) return;
				if (to < len) { s.m_Time = to; return; }
				if ((s.wrapMode == WrapMode.Default ? s.m_Clip.m_Wrap : s.wrapMode) != WrapMode.Loop || len <= 0f) { Halt(s); return; }
				to -= len;
				from = 0f;
				start = true;
			}
		}
	}
}
