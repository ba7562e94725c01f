// Stand-in for the Unity engine (UnityEngine 4.x): Renderer, Material, Texture, Camera, ParticleSystem, colliders, Physics
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);

		internal Material() { name = ""; }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			m_Colors = new Dictionary<string, Color>(source.m_Colors); m_Floats = new Dictionary<string, float>(source.m_Floats);
		}
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
	}

	// Holds one blank material, as a renderer of scene data would; .material/.materials make per-renderer instances.
	public class Renderer : Component
	{
		Material[] m_Mats;
		readonly HashSet<Material> m_Inst = new HashSet<Material>();
		Renderer m_Owner;
		public bool enabled { get; set; } = true;

		Material[] Mats {
			get {
				if (!ReferenceEquals(m_Owner, this)) { m_Mats = m_Mats == null ? new[] { new Material() } : (Material[])m_Mats.Clone(); m_Owner = this; }
				return m_Mats;
			}
		}
		Material Inst(int i)
		{
			Material m = Mats[i];
			if (m != null && !m_Inst.Contains(m)) { m = new Material(m); m.name += " (Instance)"; Mats[i] = m; m_Inst.Add(m); }
			return m;
		}
		public Material sharedMaterial { get { return Mats.Length > 0 ? Mats[0] : null; } set { Mats[0] = value; } }
		public Material material { get { return Mats.Length > 0 ? Inst(0) : null; } set { Mats[0] = value; m_Inst.Add(value); } }
		public Material[] materials {
			get { for (int i = 0; i < Mats.Length; i++) Inst(i); return (Material[])Mats.Clone(); }
		}
	}

	// No particles are emitted here: a system that is played has finished at once.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Stop() { }
		public void Clear(bool withChildren = true) { }
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	// There are no physics shapes here: a ray hits nothing.
	public static class Physics
	{
		public static float sleepVelocity { get; set; } = 0.14f;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
	}

	// An orthographic camera looking along +z (rotation ignored); by default 1 world unit is 1 screen pixel.
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public float orthographicSize = Screen.height / 2f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main {
			get {
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}

		// the viewport (rect) in pixels: its centre shows the camera position, its axes are the camera's turned axes; orthographicSize is half its height
		Rect Px { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = Px; Vector3 c = transform.position; float k = orthographicSize * 2f / r.height;
			return c + transform.localRotation * new Vector3((p.x - r.x - r.width / 2f) * k, (p.y - r.y - r.height / 2f) * k, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = Px; Vector3 d = transform.localRotation.Inverse * (w - transform.position); float k = orthographicSize * 2f / r.height;
			return new Vector3(d.x / k + r.x + r.width / 2f, d.y / k + r.y + r.height / 2f, d.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward); }
	}
}
