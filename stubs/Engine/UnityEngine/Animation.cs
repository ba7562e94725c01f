// Stand-in for the Unity engine (UnityEngine 4.x): Animation, AnimationClip, AnimationEvent, AnimationState, WrapMode
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	// No asset data exists here, so every clip is blank (length 0): playing it ends at once.
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get { return 0f; } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(new AnimationEvent { functionName = evt.functionName, time = evt.time }); }
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		public string name;
		public float normalizedTime, speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return m_Clip.length; } }
		internal AnimationState(string n, AnimationClip c) { name = n; m_Clip = c; }
	}

	// Holds clips by name. A name asked for that no clip holds gets a blank clip, kept (PLAN rule 3).
	// Play runs the clip to its end at once: normalizedTime becomes 1 and the clip's AnimationEvents fire
	// inside Play, in time order, on the object's MonoBehaviours, so the caller continues after them.
	public class Animation : Behaviour
	{
		List<AnimationState> m_List;
		Animation m_Owner;

		// a copy made by Instantiate shares the list with its original until it first touches it
		List<AnimationState> States {
			get {
				if (!ReferenceEquals(m_Owner, this)) {
					m_List = m_List == null ? new List<AnimationState>()
						: m_List.ConvertAll(s => new AnimationState(s.name, s.m_Clip) { speed = s.speed, wrapMode = s.wrapMode });
					m_Owner = this;
				}
				return m_List;
			}
		}

		AnimationState Find(string name) { return States.Find(s => s.name == name); }
		AnimationState Get(string name)
		{
			AnimationState s = Find(name);
			if (s == null) States.Add(s = new AnimationState(name, new AnimationClip { name = name }));
			return s;
		}

		public AnimationState this[string name] { get { return Get(name); } }
		public AnimationClip GetClip(string name) { return Get(name).m_Clip; }
		public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			var copy = new AnimationClip { name = newName };
			copy.m_Events.AddRange(clip.m_Events);
			States.Add(new AnimationState(newName, copy));
		}

		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }

		public bool Play() { return States.Count > 0 && Run(States[0]); }
		public bool Play(string name) { return Run(Get(name)); }
		public AnimationState PlayQueued(string name) { AnimationState s = Get(name); Run(s); return s; }

		public void Stop() { foreach (AnimationState s in States) s.normalizedTime = 0f; }
		public void Stop(string name) { AnimationState s = Find(name); if (s != null) s.normalizedTime = 0f; }

		bool Run(AnimationState s)
		{
			if (gameObject == null || !gameObject.activeInHierarchy) return false;
			Stop();
			s.normalizedTime = 1f;
			foreach (AnimationEvent e in s.m_Clip.m_Events.OrderBy(e => e.time).ToList())
				gameObject.SendMessageToComponents(e.functionName, null);
			return true;
		}
	}
}
