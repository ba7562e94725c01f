// Stand-in for the Unity engine (UnityEngine 4.x): GameObject and Transform (hierarchy, components, activation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Parent => m_Transform?.m_Parent;
		internal bool m_Template, m_DontDestroy, m_Blank;
		bool m_ActiveSelf = true;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_Template = EngineLoop.s_TemplateMode > 0;
			if (!m_Template) EngineLoop.s_Objects.Add(this);
			m_Transform = (Transform)AddComponent(typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Parent == null || m_Parent.m_GameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy && !m_Template) EngineLoop.Activation(this, value);
		}

		/// <summary>
		/// Unity 4's animation, audio and renderer shortcuts return null when the component is
		/// missing; here they add one instead.
		/// </summary>
		Component Shortcut(Type t) { return GetComponent(t) ?? (m_Destroyed ? null : AddComponent(t)); }
		public Animation animation { get { return (Animation)Shortcut(typeof(Animation)); } }
		public AudioSource audio { get { return (AudioSource)Shortcut(typeof(AudioSource)); } }
		public Renderer renderer { get { return (Renderer)Shortcut(typeof(Renderer)); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = EngineLoop.FindType(className, typeof(Component));
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) && m_Transform != null) return m_Transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Template) return c;
			if (c is MonoBehaviour mb) EngineLoop.s_Behaviours.Add(mb);
			if (EngineLoop.s_DeferAwake > 0) { c.m_Deferred = true; EngineLoop.s_Deferred.Add(c); }
			else if (activeInHierarchy) EngineLoop.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t;
			// On a blank object a missing MonoBehaviour is added and returned, where Unity would
			// return null.
			if (m_Blank && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				return (T)(object)EngineLoop.AddAsPrefabData(this, typeof(T));
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var res = new List<T>();
			Collect(this, includeInactive, res);
			return res.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> res)
		{
			if (go.m_Destroyed || (!inactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.m_Components) if (c is T t && !c.m_Destroyed) res.Add(t);
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) Collect(ch.m_GameObject, inactive, res);
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		internal void SendMessageToComponents(string methodName, object arg)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) EngineLoop.SendMessage(c, methodName, arg, true);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 position {
			// Only parent positions are summed; Unity also applies each parent's rotation and
			// scale.
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}
		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}
		internal void SetParent(Transform p, bool keepWorld)
		{
			if (p == m_Parent) return;
			for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
			Vector3 world = position;
			bool was = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (keepWorld) position = world;
			bool now = m_GameObject.activeInHierarchy;
			if (was != now && !m_GameObject.m_Template) EngineLoop.Activation(m_GameObject, now);
		}
		public Transform GetChild(int index) { return m_Children[index]; }
		public void Translate(float x, float y, float z) { localPosition = localPosition + localRotation * new Vector3(x, y, z); }	// in its own axes
		/// <summary>
		/// Empty body: Unity rotates the transform, this leaves it unchanged.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) { }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
