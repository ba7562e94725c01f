// Stand-in for the Unity engine (UnityEngine 4.x): the player loop (frames, messages, scene loading, destroy, instantiate); stand-in only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> s_Deferred = new List<Component>();
		internal static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Tuple<int, bool, AsyncOperation>> s_PendingLoads = new List<Tuple<int, bool, AsyncOperation>>();
		static readonly Dictionary<int, Tuple<string, Action>> s_Scenes = new Dictionary<int, Tuple<string, Action>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly Dictionary<string, Func<Component, object>> s_FieldData = new Dictionary<string, Func<Component, object>>();
		static List<Type> s_FillPath;
		static int s_FillDepth;
		internal static int s_DeferAwake, s_TemplateMode, s_Frame;
		static string s_ResourcesRoot;

		public static bool QuitRequested { get; set; }
		public static Exception LastException { get; set; }

		public static string ResourcesRoot {
			get { return s_ResourcesRoot ?? (s_ResourcesRoot = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory)); }
			set { s_ResourcesRoot = value; Resources.s_Cache.Clear(); }
		}
		static string FindResources(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent) {
				string r = d.Name == "Resources" ? d.FullName : Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(Path.Combine(r, "Text"))) return r;
			}
			return null;
		}

		#region scenes and frames
		public static void RegisterScene(int index, string name, Action build) { s_Scenes[index] = Tuple.Create(name, build); }
		/// <summary>The asset table's part of a prefab whose name is not its class: `Resources.Load(path)` gives a blank template carrying it.</summary>
		public static void RegisterPrefab(string path, params Type[] components) { Resources.s_Prefabs[path] = components; }
		/// <summary>The inspector data of one serialized field of owner (the class that declares it): wherever an object gets its
		/// fields filled, in a scene or a prefab, this field holds what value makes, in place of rule (1).</summary>
		public static void RegisterField(Type owner, string field, Func<Component, object> value) { s_FieldData[owner.FullName + "." + field] = value; }
		/// <summary>For RegisterField's values: a child object of owner carrying type (a blank GameObject for GameObject),
		/// its own fields filled by the same rules.</summary>
		public static Object Blank(Component owner, Type type, string name)
		{
			var go = new GameObject(name) { m_Blank = type == typeof(GameObject) };
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			Component c = go.AddComponent(type);
			FillFields(c, new List<Type>(s_FillPath ?? new List<Type>()) { type }, s_FillDepth + 1);
			return c;
		}
		/// <summary>For RegisterField's values: n blank objects of the array's element type.</summary>
		public static Array Blanks(Component owner, Type elementType, string name, int n)
		{
			Array a = Array.CreateInstance(elementType, n);
			for (int i = 0; i < n; i++) a.SetValue(Blank(owner, elementType, name + i), i);
			return a;
		}
		/// <summary>For RegisterField's values: a prefab (a template that Instantiate copies) carrying the components, their fields filled.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			s_TemplateMode++;
			try {
				var go = new GameObject(name);
				foreach (Type t in components) FillFields(go.AddComponent(t), new List<Type> { t }, 0);
				return go;
			}
			finally { s_TemplateMode--; }
		}
		public static void RegisterScene(int index, string name, params Type[] components)
		{
			RegisterScene(index, name, () => { foreach (Type t in components) new GameObject(t.Name).AddComponent(t); });
		}

		internal static AsyncOperation RequestLoad(int index, string name, bool additive)
		{
			if (name != null) index = s_Scenes.Where(s => string.Equals(s.Value.Item1, name, StringComparison.OrdinalIgnoreCase)).Select(s => s.Key).DefaultIfEmpty(-1).First();
			if (!s_Scenes.ContainsKey(index)) {
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			s_PendingLoads.Add(Tuple.Create(index, additive, op));
			return op;
		}

		static void Load(int index, bool additive)
		{
			if (!additive) {
				foreach (GameObject go in s_Objects.ToArray())
					if (!go.m_Destroyed && go.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
				Application.loadedLevel = index;
				Application.loadedLevelName = s_Scenes[index].Item1;
			}
			s_DeferAwake++;
			int start = s_Deferred.Count;
			try {
				try { s_Scenes[index].Item2(); }
				catch (Exception e) { Debug.LogException(e); }
				for (int i = start, end = s_Deferred.Count; i < end; i++) {
					Component c = s_Deferred[i];
					if (!c.m_Destroyed && !(c is Transform)) FillFields(c, new List<Type> { c.GetType() }, 0);
				}
			}
			finally { s_DeferAwake--; }
			RunDeferred(start);
		}

		public static void Frame()
		{
			foreach (var l in s_PendingLoads.ToArray()) {
				Load(l.Item1, l.Item2);
				s_PendingLoads.Remove(l);
				l.Item3.isDone = true;
			}
			for (int i = 0; i < s_Behaviours.Count; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started && mb.m_Awoken && !mb.m_Deferred && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) {
					mb.m_Started = true;
					SendMessage(mb, "Start");
				}
			}
			// FixedUpdate runs exactly once per Frame here, whereas Unity calls it on a fixed
			// timestep, so one rendered frame may see none or several calls.
			Each("FixedUpdate");
			Coroutines.RunDue();
			Each("Update");
			Animation.Advance(Time.deltaTime);
			Each("LateUpdate");
			Coroutines.RunEndOfFrame();
			for (bool any = true; any; ) {
				any = false;
				foreach (var d in s_Destroys.ToArray()) {
					if (d.Value > Time.time + 1e-5f) continue;
					s_Destroys.Remove(d);
					if (!d.Key.m_Destroyed) { DestroyNow(d.Key); any = true; }
				}
			}
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			WWW.WaitAny(33);
			s_Frame++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.Step;
		}

		static void Each(string message)
		{
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) SendMessage(mb, message);
			}
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static bool RunUntil(Func<bool> done, int maxFrames = 20000)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (done()) return true;
				Frame();
			}
			return done();
		}

		public static void Reset()
		{
			// as play ends: the objects left get OnDisable / OnDestroy, so they unhook from static events
			foreach (GameObject go in s_Objects.ToArray())
				if (go.m_Parent == null) DestroyNow(go);
			foreach (GameObject go in s_Objects) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear(); s_Behaviours.Clear(); s_Deferred.Clear(); s_Destroys.Clear(); s_PendingLoads.Clear();
			Coroutines.s_All.Clear();
			Animation.Clear();
			PlayerPrefs.s_Values.Clear(); PlayerPrefs.s_File = null; Resources.s_Cache.Clear(); WWW.s_Cache.Clear();
			s_DeferAwake = s_TemplateMode = s_Frame = 0;
			Time.time = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Application.s_LogCallback = null;
			QuitRequested = false;
			LastException = null;
			Input.s_TapFrame = Input.s_KeyFrame = -1;
		}
		#endregion

		#region messages and activation
		static Type[] s_Components;
		static int s_AsmCount;
		internal static Type FindType(string name, Type baseType)
		{
			string key = baseType.Name + ":" + name;
			lock (s_Types) {
				if (s_Types.TryGetValue(key, out Type hit)) return hit;
				Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
				if (s_Components == null || s_AsmCount != asms.Length) {
					s_AsmCount = asms.Length;
					s_Components = asms.Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsGenericTypeDefinition).ToArray();
				}
				var all = s_Components.Where(baseType.IsAssignableFrom).ToList();
				hit = all.FirstOrDefault(t => t.Namespace == null && t.Name == name)
					?? all.FirstOrDefault(t => t.Namespace == null && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
					?? all.FirstOrDefault(t => t.Name == name);
				if (hit != null) s_Types[key] = hit;
				return hit;
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + args;
			if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			return s_Methods[key] = m;
		}

		internal static void SendMessage(Component c, string name) { SendMessage(c, name, null, false); }
		internal static void SendMessage(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = withArg ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0);
			if (m == null) return;
			try {
				object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
				if (r is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null);
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Activate(Component c)
		{
			if (c.m_Deferred || c.m_Destroyed) return;
			if (!c.m_Awoken) {
				c.m_Awoken = true;
				if (c is MonoBehaviour) SendMessage(c, "Awake");
			}
			if (c is Behaviour b && b.enabled) Enable(b);
		}
		internal static void Enable(Behaviour b)
		{
			if (b.m_EnabledSent || !b.m_Awoken || b.m_Deferred || b.m_Destroyed || b.gameObject.m_Template || !b.gameObject.activeInHierarchy) return;
			b.m_EnabledSent = true;
			if (b is MonoBehaviour) SendMessage(b, "OnEnable");
		}
		internal static void Disable(Behaviour b)
		{
			if (!b.m_EnabledSent) return;
			b.m_EnabledSent = false;
			if (b is MonoBehaviour) SendMessage(b, "OnDisable");
		}

		internal static void Activation(GameObject go, bool active)
		{
			foreach (Component c in go.m_Components.ToArray()) {
				if (active) Activate(c);
				else {
					if (c is Behaviour b) Disable(b);
					if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
				}
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
				if (ch.m_GameObject.activeSelf) Activation(ch.m_GameObject, active);
		}

		/// <summary>A blank object standing for a prefab a field points at answers GetComponent&lt;T&gt; with a T, as that prefab would carry it.</summary>
		internal static Component AddAsPrefabData(GameObject go, Type t)
		{
			s_DeferAwake++;
			int start = s_Deferred.Count;
			Component c;
			try { FillFields(c = go.AddComponent(t), new List<Type> { t }, 0); }
			finally { s_DeferAwake--; }
			RunDeferred(start);
			return c;
		}

		static void RunDeferred(int start)
		{
			var list = s_Deferred.GetRange(start, s_Deferred.Count - start);
			s_Deferred.RemoveRange(start, list.Count);
			foreach (Component c in list) c.m_Deferred = false;
			foreach (Component c in list)
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy) Activate(c);
		}
		#endregion

		#region destroy, instantiate, rule (1)
		internal static void QueueDestroy(Object obj, float when)
		{
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, when));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) {
				if (go.activeInHierarchy && !go.m_Template) Activation(go, false);
				Kill(go);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (obj is Component c) {
				// Destroying a Transform is silently ignored here; Unity refuses too, but logs an
				// error saying it is not permitted.
				if (c is Transform) return;
				if (c is Behaviour b) Disable(b);
				if (c.m_Awoken && c is MonoBehaviour) SendMessage(c, "OnDestroy");
				c.m_Destroyed = true;
				c.m_GameObject?.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Transform ch in go.transform.m_Children.ToArray()) Kill(ch.m_GameObject);
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_Awoken && c is MonoBehaviour) SendMessage(c, "OnDestroy");
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
		}

		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null) {
				var copy = (Object)original.ShallowCopy();
				copy.m_Destroyed = copy.m_DestroyQueued = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			s_DeferAwake++;
			int start = s_Deferred.Count;
			GameObject root;
			try {
				root = CopyTree(src, null, map);
				root.name = src.name + "(Clone)";
				foreach (object o in map.Values.ToArray())
					if (o is Component c && !(c is Transform)) Remap(c, map);
				place?.Invoke(root.transform);
			}
			finally { s_DeferAwake--; }
			if (s_DeferAwake == 0) RunDeferred(start);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, m_Blank = src.m_Blank };
			map[src] = go;
			map[src.transform] = go.transform;
			if (!src.activeSelf) go.SetActive(false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				// The copy takes every field, private and non-serialized ones too (Remap then sets
				// delegate fields to null), whereas Unity's Instantiate carries over only
				// serialized data.
				var n = (Component)c.ShallowCopy();
				n.m_GameObject = go;
				n.m_Destroyed = n.m_DestroyQueued = n.m_Awoken = n.m_EnabledSent = false;
				n.m_Deferred = true;
				if (n is MonoBehaviour mb) { mb.m_Started = false; s_Behaviours.Add(mb); }
				go.m_Components.Add(n);
				s_Deferred.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.m_Children.ToArray())
				if (!ch.m_GameObject.m_Destroyed) CopyTree(ch.m_GameObject, go.transform, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type, bool publicOnly)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
				if (t.Namespace == "UnityEngine") continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public | (publicOnly ? 0 : BindingFlags.NonPublic)))
					yield return f;
			}
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(c.GetType(), false)) {
				if (f.IsLiteral) continue;
				object v = f.GetValue(c);
				if (v == null) continue;
				object n = v is Delegate ? null : RemapValue(v, map);
				if (!ReferenceEquals(n, v)) f.SetValue(c, n);
			}
		}

		static object RemapValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			Type t = v.GetType();
			if (v is Array a && a.Rank == 1) {
				var copy = (Array)a.Clone();
				if (!t.GetElementType().IsValueType) for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (!t.IsGenericType) return v;
			Type def = t.GetGenericTypeDefinition();
			if (def == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(t, v);
				for (int i = 0; i < copy.Count; i++) if (copy[i] is Object) copy[i] = RemapValue(copy[i], map);
				return copy;
			}
			if (def == typeof(Dictionary<,>)) {
				var copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) copy[e.Key] = e.Value is Object ? RemapValue(e.Value, map) : e.Value;
				return copy;
			}
			return v;
		}

		/// <summary>
		/// Only public fields are read here, so private fields marked SerializeField are never
		/// filled, unlike Unity. Unity gives null serialized string, array and List fields empty
		/// values, but leaves unassigned object references null; here a GameObject or concrete
		/// Component field instead gets a new child object, up to depth 4 and never repeating a
		/// type already on the path.
		/// </summary>
		internal static void FillFields(Component c, List<Type> path, int depth)
		{
			foreach (FieldInfo f in Fields(c.GetType(), true)) {
				if (s_FieldData.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out var data) && !f.IsInitOnly && depth < 4) {
					List<Type> p = s_FillPath;
					int d = s_FillDepth;
					s_FillPath = path; s_FillDepth = depth;
					try { f.SetValue(c, data(c)); }
					finally { s_FillPath = p; s_FillDepth = d; }
					continue;
				}
				if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft == typeof(GameObject) && depth < 4) {
					var g = new GameObject(f.Name) { m_Blank = true };
					g.transform.SetParent(c.transform, false);
					f.SetValue(c, g);
				}
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)
					&& depth < 4 && !path.Contains(ft)) {
					var child = new GameObject(f.Name);
					child.transform.SetParent(c.transform, false);
					f.SetValue(c, ft == typeof(Transform) ? child.transform : child.AddComponent(ft));
					var sub = new List<Type>(path) { ft };
					foreach (Component nc in child.m_Components.ToArray())
						if (!(nc is Transform)) FillFields(nc, sub, depth + 1);
				}
			}
		}
		#endregion
	}
}
