// Stand-in for the phone's touch screen and keys: the Player reads a user's input, one command a line
// (README "Start"), and feeds it to the game through the engine's Input and the GUI kit's touch feed.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StubPlayer
{
	public static class Script
	{
		sealed class ScriptException : Exception { public ScriptException(string m) : base(m) { } }

		static readonly Regex s_Segment = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)((?:\[\d+\])*)$");
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		public static void Run(TextReader reader)
		{
			string line;
			while (!EngineLoop.QuitRequested && (line = reader.ReadLine()) != null) Do(line);
		}

		/// <summary>One line: tap/press/release PATH, tap (the screen), drag PATH PATH, scroll PATH N, slide PATH V, type [PATH] TEXT, key NAME, wait N, show PATH.</summary>
		public static void Do(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			Console.WriteLine("> " + line);
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			try {
				switch (w[0] == "type" && w.Length > 1 ? "type/n" : w[0] + "/" + (w.Length - 1)) {
				case "tap/0": Input.FeedTap(); Settle(); break;
				case "tap/1": Control(w[1]).Tap(); Settle(); break;
				case "press/1": Control(w[1]).Press(); Settle(); break;
				case "release/1": Control(w[1]).Release(); Settle(); break;
				case "drag/2": Control(w[1]).Drag(Owner(Resolve(w[2]), w[2])); Settle(); break;
				case "scroll/2":
					int item;
					UIScrollList list = Resolve(w[1]) as UIScrollList ?? throw new ScriptException(w[1] + " is no scroll list");
					if (!int.TryParse(w[2], out item)) throw new ScriptException("'" + w[2] + "' is no item number");
					list.ScrollToItem(item, 0f);
					Settle();
					break;
				case "slide/2":
					float value;
					UISlider slider = Resolve(w[1]) as UISlider ?? throw new ScriptException(w[1] + " is no slider");
					if (!float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) throw new ScriptException("'" + w[2] + "' is no value");
					slider.Slide(value);
					Settle();
					break;
				case "type/n":	// into the control at PATH, else on the on-screen keyboard a tap opened
					if (w.Length > 2 && w[1].Contains('.')) Control(w[1]).Text = string.Join(" ", w.Skip(2));
					else if (!TouchScreenKeyboard.FeedText(string.Join(" ", w.Skip(1)))) throw new ScriptException("no keyboard is open");
					Settle();
					break;
				case "key/1":
					KeyCode key;
					if (!Enum.TryParse(w[1], out key)) throw new ScriptException("no key '" + w[1] + "'");
					Input.FeedKey(key);
					Settle();
					break;
				case "wait/1":
					int n;
					if (!int.TryParse(w[1], out n)) throw new ScriptException("'" + w[1] + "' is no frame count");
					for (; n > 0 && !EngineLoop.QuitRequested; n--) Program.Step();
					break;
				case "show/1": Console.WriteLine("[show] " + w[1] + " = " + Show(Resolve(w[1]))); break;
				default: throw new ScriptException("no such command (tap [PATH], press PATH, release PATH, drag PATH PATH, scroll PATH N, slide PATH V, type [PATH] TEXT, key NAME, wait N, show PATH)");
				}
			}
			catch (ScriptException e) { Console.WriteLine("[script] " + e.Message); }
		}

		/// <summary>Frames until the requests sent are answered, the loading screen is gone and no panel is moving; 30 at least.</summary>
		static void Settle()
		{
			for (int i = 0; i < 3000 && !EngineLoop.QuitRequested; i++) {
				Program.Step();
				if (i >= 30 && !M2Web._IsConnect && !UILoading._IsLoading
					&& !Resources.FindObjectsOfTypeAll(typeof(UIPanelBase)).Any(p => ((UIPanelBase)p).IsTransitioning)) return;
			}
		}

		#region paths
		/// <summary>`Class.member.member…` from the loaded object of Class (an active one first) or a static member of it;
		/// `[i]` takes an element of an array or list, or a scroll list's item.</summary>
		public static object Resolve(string path)
		{
			string[] parts = path.Split('.');
			Match m = s_Segment.Match(parts[0]);
			Type type = m.Success ? FindClass(m.Groups[1].Value) : null;
			if (type == null) throw new ScriptException("no class '" + parts[0] + "'");
			object cur;
			int k = 1;
			Match first = parts.Length > 1 ? s_Segment.Match(parts[1]) : null;
			MemberInfo stat = first != null && first.Success ? Member(type, first.Groups[1].Value, BindingFlags.Static) : null;
			if (stat != null) {
				cur = Index(Value(stat, null), first.Groups[2].Value, parts[0] + "." + parts[1]);
				k = 2;
			}
			else if (typeof(Object).IsAssignableFrom(type)) {
				Object[] all = Resources.FindObjectsOfTypeAll(type);
				cur = all.FirstOrDefault(o => Owner(o, path).activeInHierarchy) ?? all.FirstOrDefault();
				if (cur == null) throw new ScriptException("no " + type.Name + " is loaded");
				cur = Index(cur, m.Groups[2].Value, parts[0]);
			}
			else throw new ScriptException(type.Name + " has no static member '" + (parts.Length > 1 ? parts[1] : "") + "'");
			for (; k < parts.Length; k++) {
				string at = string.Join(".", parts, 0, k);
				if (cur == null || (cur is Object u && !u)) throw new ScriptException(at + " is null");
				Match s = s_Segment.Match(parts[k]);
				if (!s.Success) throw new ScriptException("'" + parts[k] + "' is no member name");
				MemberInfo mi = Member(cur.GetType(), s.Groups[1].Value, BindingFlags.Instance);
				if (mi != null) cur = Value(mi, cur);
				else if ((cur is GameObject || cur is Component) && Owner(cur, at).GetComponent(s.Groups[1].Value) is Component c) cur = c;
				else throw new ScriptException(at + " (" + cur.GetType().Name + ") has no member '" + s.Groups[1].Value + "'");
				cur = Index(cur, s.Groups[2].Value, at + "." + parts[k]);
			}
			return cur;
		}

		static Type FindClass(string name)
		{
			Type[] all = typeof(MainLoopTitle).Assembly.GetTypes().Where(t => t.Name == name && !t.IsGenericTypeDefinition).ToArray();
			return all.FirstOrDefault(t => t.Namespace == null) ?? all.FirstOrDefault();
		}

		static MemberInfo Member(Type type, string name, BindingFlags kind)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				MemberInfo hit = (MemberInfo)t.GetField(name, Any | kind | BindingFlags.DeclaredOnly)
					?? t.GetProperties(Any | kind | BindingFlags.DeclaredOnly).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
				if (hit != null) return hit;
			}
			return null;
		}

		static object Value(MemberInfo m, object target)
		{
			try { return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target); }
			catch (TargetInvocationException e) { throw new ScriptException(m.Name + " threw " + e.InnerException.GetType().Name); }
		}

		static object Index(object cur, string indexes, string at)
		{
			foreach (Match i in Regex.Matches(indexes, @"\[(\d+)\]")) {
				int n = int.Parse(i.Groups[1].Value);
				if (cur is UIScrollList l) cur = n < l.Count ? l.GetItem(n) : throw new ScriptException(at + " has " + l.Count + " items");
				else if (cur is IList a) cur = n < a.Count ? a[n] : throw new ScriptException(at + " has " + a.Count + " elements");
				else throw new ScriptException(at + " is no array, list or scroll list");
			}
			return cur;
		}

		static GameObject Owner(object o, string path)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject ?? (o as IUIListObject)?.gameObject;
			if (go == null) throw new ScriptException(path + " is no object of a scene");
			return go;
		}

		/// <summary>The control at the path, or the first one an object at the path holds.</summary>
		static AutoSpriteControlBase Control(string path)
		{
			object o = Resolve(path);
			if (o is AutoSpriteControlBase c) return c;
			GameObject go = Owner(o, path);
			return go.GetComponent(typeof(AutoSpriteControlBase)) as AutoSpriteControlBase
				?? go.GetComponentsInChildren<AutoSpriteControlBase>(true).FirstOrDefault()
				?? throw new ScriptException(path + " holds no control");
		}
		#endregion

		/// <summary>A control's or a text's text, whether it is up (active, not hidden) and enabled; a scroll list's item count; any other value's text.</summary>
		static string Show(object o)
		{
			if (o == null) return "null";
			if (o is Object u && !u) return "destroyed";
			if (!(o is GameObject || o is Component || o is IUIListObject)) return o is Object asset ? asset.name : Convert.ToString(o, CultureInfo.InvariantCulture);
			string s = o is UIScrollList l ? l.Count + " items " : "";
			if (o.GetType().GetProperty("Text", typeof(string)) is PropertyInfo text) s += "\"" + text.GetValue(o) + "\" ";
			bool hidden = o.GetType().GetMethod("IsHidden", Type.EmptyTypes)?.Invoke(o, null) as bool? ?? false;
			GameObject go = Owner(o, "");
			if (go.GetComponent(typeof(Renderer)) is Renderer r && !r.enabled) hidden = true;	// a text hidden by its renderer
			s += "(" + (go.activeInHierarchy && !hidden ? "up" : "not up");
			if (o is AutoSpriteControlBase c) s += c.controlIsEnabled ? ", enabled" : ", disabled";
			return s + ")";
		}
	}
}
