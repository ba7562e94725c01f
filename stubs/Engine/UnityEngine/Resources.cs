// Stand-in for the Unity engine (UnityEngine 4.x): Resources (text files and blank prefab templates), TextAsset, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text {
			get {
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, Type[]> s_Prefabs = new Dictionary<string, Type[]>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			if (!s_Cache.TryGetValue(path, out Object o) || !o) {
				// When no file matches and the requested type allows GameObject, a blank prefab is
				// built from the registered classes or from a MonoBehaviour named like the path's
				// last part, while Unity returns null where no asset exists.
				o = LoadFile(path) ?? (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? LoadPrefab(path) : null);
				if (o != null) s_Cache[path] = o;
			}
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		static Object LoadFile(string path)
		{
			string root = EngineLoop.ResourcesRoot;
			if (root == null) return null;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string hit = Directory.EnumerateFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
			if (hit == null) return null;
			return new TextAsset(File.ReadAllBytes(hit)) { name = file };
		}

		static Object LoadPrefab(string path)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			Type[] ts = s_Prefabs.TryGetValue(path, out Type[] reg) ? reg : new[] { EngineLoop.FindType(last, typeof(MonoBehaviour)) };
			if (ts[0] == null || ts[0].IsAbstract) return null;
			return EngineLoop.Prefab(last, ts);
		}

		/// <summary>The loaded objects of a type, inactive ones too.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var all = new List<Object>();
			foreach (GameObject go in EngineLoop.s_Objects.ToArray())
				if (!go.m_Destroyed) all.AddRange(type.IsInstanceOfType(go) ? new Object[] { go } : go.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
			return all.ToArray();
		}

		/// <summary>
		/// The body is empty here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public sealed class AssetBundle : Object
	{
		readonly List<Object> m_Assets = new List<Object>();

		/// <summary>
		/// The bytes are read as a zip archive, not Unity's bundle format, and every file becomes a
		/// TextAsset named by its file name without extension.
		/// </summary>
		internal AssetBundle(byte[] zip)
		{
			using (var za = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read)) {
				foreach (ZipArchiveEntry e in za.Entries) {
					if (e.FullName.EndsWith("/")) continue;
					using (var ms = new MemoryStream()) {
						using (Stream s = e.Open()) s.CopyTo(ms);
						m_Assets.Add(new TextAsset(ms.ToArray()) { name = Path.GetFileNameWithoutExtension(e.Name) });
					}
				}
			}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			return m_Assets.FirstOrDefault(a => type.IsInstanceOfType(a) && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
		}
		public Object[] LoadAll() { return m_Assets.ToArray(); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object a in m_Assets) a.m_Destroyed = true;
			m_Assets.Clear();
		}
	}
}
