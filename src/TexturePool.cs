/*
 * Keeps textures for the whole game in one lazily created object that survives scene loads, and
 * tracks asset bundles in three ways: LoadTextureBundle copies every Texture2D into an owned pool,
 * LoadTextureJustListUp only records which bundle lists each texture name, and SetBundleTexture
 * keeps the bundle open so GetTexture can load from it on demand. Every bundle handler lowers
 * LoadRefCount by one, never below zero, and only IncreaseLoadRefCount raises it, so
 * GetLoadRefCount reads as loads still outstanding.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturePool : MonoBehaviour {

	private static TexturePool s_this;							//	인스턴스 객체.

	//******************************************************************
	/// Texture Asset Keep
	private Dictionary<string, TextureObjectData> TextureObjectList;
	//******************************************************************

	private int LoadRefCount = 0;								//	currently loading texture.

	public delegate void LoadReadyTextureCallback(string filename);
	private LoadReadyTextureCallback loadcallback;

	//******************************************************************
	//	Shared Texture Name List
	private Dictionary<string, string> ReadyTextureList = new Dictionary<string, string>();			//	String : Texture Name , String : Bundle Name
	//******************************************************************

	//******************************************************************
	/// Texture Bundler
	private Dictionary<string, AssetBundle> m_dicBundleList = new Dictionary<string, AssetBundle>();
	//******************************************************************

	public static TexturePool instance {
		get {
			// AddComponent runs Awake at once, which already sets s_this and calls Init; Init only
			// builds the dictionary when it is missing, so this second call leaves it as is.
			if(null == s_this) {
				GameObject go = new GameObject();
				go.name = "TexturePool";
				s_this = go.AddComponent<TexturePool>();
				s_this.Init();
			}
			
			return s_this;
		}
	}

	void Awake () {
		Object[] objs = FindObjectsOfType(GetType());
		// If another TexturePool already exists, this one returns without claiming s_this or being
		// kept across scenes.
		if (1 < objs.Length) {
			return;
		}
		DontDestroyOnLoad(transform.gameObject);
		
		s_this = this;
		LoadRefCount = 0;
		Init();
	}

	void Init() {
		if(null == TextureObjectList) {
			TextureObjectList = new Dictionary<string, TextureObjectData>();
		}
	}

	// Use this for initialization
	void Start () {
		if(null == TextureObjectList) {
			TextureObjectList = new Dictionary<string, TextureObjectData>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//*******************************************
	//	Texture Control
	//*******************************************
	public Texture GetTexture(string filepath) {
		//	if Anchored Texture is Thers, return it.
		if (TextureObjectList.ContainsKey(filepath)) {
			// A kept texture wins over a bundle entry; SetTexture stores one entry per name, so
			// index 0 is that texture.
			return TextureObjectList[filepath].ObjectList[0].Object;
		}
		//	if saved in Bundle file, return it.
		else if (m_dicBundleList.ContainsKey(filepath)) {
			// Bundles registered by SetBundleTexture stay open, so each call loads the asset from
			// the bundle again by the same name.
			return m_dicBundleList[filepath].Load(filepath) as Texture;
		}
		return null;
	}
	
	//*******************************************
	//	Texture ListUp Control
	//*******************************************
	public string GetBundleName(string texturename) {
		if (ReadyTextureList.ContainsKey(texturename)) {
			return ReadyTextureList[texturename];
		}
		// An empty string, not null, is returned for a name that no bundle has listed.
		return string.Empty;
	}

	public void SetTexture(Texture2D tex) {
		// Keyed by texture name, so a later texture with the same name is dropped and the first
		// one stays.
		if(TextureObjectList.ContainsKey(tex.name)) {
			return;
		}

		TextureObjectData newdata = new TextureObjectData();
		newdata.ObjectList = new List<TexturePoolData>();

		TexturePoolData tpd = new TexturePoolData();
		tpd.Object = tex;
		tpd.Rent = true;
		tpd.CreateTime = Time.realtimeSinceStartup;
		// Keeps the texture from being destroyed when a new scene loads.
		DontDestroyOnLoad(tpd.Object);
		
		newdata.ObjectList.Add(tpd);
		TextureObjectList.Add(tex.name, newdata);
	}

	public void ReturnTexture(string key, Texture tex) {
		if(TextureObjectList.ContainsKey(key)) {
			TextureObjectData tpd = TextureObjectList[key];
			for (int i = 0; i < tpd.ObjectList.Count; i++) {
				// Matches by reference and clears Rent on every matching entry; an unknown key is
				// only logged.
				if(tpd.ObjectList[i].Object == tex) {
					TextureObjectList[key].ObjectList[i].Rent = false;
				}
			}
		}
		else {
			Debug.Log("-- Fatal Error!! 1 " + key);
		}
	}

	public void SetActiveRecursively(GameObject go , bool flag){
		go.SetActive(flag);
		// Depth first: each object is set before its children.
		foreach(Transform trans in go.transform){
			SetActiveRecursively(trans.gameObject, flag); 
		}
	}

	public void LoadTextureBundle(string name, AssetBundle bundle) {
		// A null bundle still counts as a finished load, so the counter does not stay raised.
		if(bundle == null) {
			Debug.Log("Error : LoadTextureBundle");
			if (LoadRefCount > 0) {
				LoadRefCount--;
			}
			return;
		}
		else {
			Debug.Log ("LoadTextureBundle");
		}

		Object[] objects = bundle.LoadAll();
		foreach (Object obj in objects){
			// Exact type check, so only objects whose runtime type is Texture2D itself are pooled.
			if (obj.GetType() == typeof(Texture2D)) {
				SetTexture((Texture2D)obj);
			}
		}
		// Unload(false) frees the bundle but keeps the loaded textures, which the pool now holds.
		bundle.Unload(false);

		if (LoadRefCount > 0) {
			LoadRefCount--;
		}
	}

	/// <summary>
	/// Loads all Texture in bundle JUST LIST UP!!!!
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='bundle'>
	/// Bundle.
	/// </param>
	public void LoadTextureJustListUp(string name, AssetBundle bundle) {
		Debug.Log("++++++++++++++++++++++++");
		Debug.Log(name);
		
		if(bundle == null) {
			Debug.Log("Error : LoadTextureJustListUp");
			if (LoadRefCount > 0) {
				LoadRefCount--;
			}
			return;
		}
		else {
			Debug.Log ("LoadTextureJustListUp");
		}
		
		// "filelist" holds one texture name per line. A trailing CR is cut off and empty lines are
		// skipped. A name already listed is skipped, so the first bundle to list it is kept.
		Object o = bundle.Load ("filelist");
		if (o != null) {
			TextAsset text = (TextAsset)o;
			// For the text "a\r\nb\r\n" the pieces are "a\r", "b\r" and "", which give the names a
			// and b.
			string[] filelist = text.text.Split ('\n');
			for (int h = 0; h < filelist.Length; h++) {
				if(filelist[h].Split('\r')[0].Length > 0 && !ReadyTextureList.ContainsKey(filelist[h].Split('\r')[0])) {
					if (filelist[h].Contains("\r")) {
						string[] b = filelist[h].Split('\r');
						ReadyTextureList.Add(b[0], name);			//	Texute Name : Bundle Name							
					}
					else {
						ReadyTextureList.Add(filelist[h], name);
					}
				}
			}
		}
		else {
			// Without a filelist every object is loaded just to read the names of the Texture2D
			// ones; the first bundle to list a name wins here too.
			Object[] objects = bundle.LoadAll();
			foreach (Object obj in objects){
				if (obj.GetType () == typeof(Texture2D) && !ReadyTextureList.ContainsKey(obj.name)) {
					Debug.Log(name + " , " + obj.name);
					ReadyTextureList.Add(obj.name, name);
				}
			}
		}
			
		// The bundle is released here, so these names map only to a bundle name through
		// GetBundleName, not to a loadable texture.
		bundle.Unload(false);
		
		if (LoadRefCount > 0) {
			LoadRefCount--;
		}
	}

	/// <summary>
	/// Sets the bundle texture. just save bundle
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='bundle'>
	/// Bundle.
	/// </param>
	public void SetBundleTexture(string name, AssetBundle bundle) {
		Debug.Log ("++++++++++++++++++++++++");
		Debug.Log (name);
		
		if(bundle == null) {
			Debug.Log("Error : LoadTextureJustListUp");
			if (LoadRefCount > 0) {
				LoadRefCount--;
			}
			return;
		}
		else {
			Debug.Log ("LoadTextureJustListUp");
		}
		
		Object o = bundle.Load ("filelist");
		if (o != null) {
			TextAsset text = (TextAsset)o;
			string[] filelist = text.text.Split ('\n');
			for (int h = 0; h < filelist.Length; h++) {
				// Every CR is removed, not only a trailing one.
				string fname = filelist[h].Replace("\r", string.Empty);
				if(fname.Length > 0 && !m_dicBundleList.ContainsKey(fname)) {
					// Each listed name points to the same open bundle, and a name already
					// registered keeps its first bundle; the bundle is not unloaded because
					// GetTexture loads from it later.
					m_dicBundleList.Add(fname, bundle);
				}
			}
		}
		else {
			// With no filelist nothing is registered, but the load still counts as done below.
			Debug.Log ("filelist is nothing : " + name);
		}
		
		if (LoadRefCount > 0) {
			LoadRefCount--;
		}
	}
	
	public void IncreaseLoadRefCount() {
		LoadRefCount++;
	}

	public int GetLoadRefCount() {
		return LoadRefCount;
	}
}
