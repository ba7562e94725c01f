/*
 * Fills in missing main textures on the materials in this object's hierarchy. Textures come from
 * TexturePool, and an asset bundle is loaded when the pool lacks one. Start and UpdateTexture
 * gather textureless materials, try the pool, and ask PatchManager to load the bundle that
 * TexturePool names for each texture still missing. When a bundle arrives, LoadTexture puts its
 * textures in the pool and walks the hierarchy again to assign them. Materials and textures are
 * matched by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadTextureFromBundle : MonoBehaviour
{
    /// <summary>
    /// Keyed by material name without the " (Instance)" suffix. It is created lazily, so it stays
    /// null when no textureless material was found.
    /// </summary>
    Dictionary<string, Material> LoadMaterial = null;
    /// <summary>
    /// Bundle names already requested. Entries are only ever added, so each bundle is requested at
    /// most once per component.
    /// </summary>
    List<string> LoadingTexture = new List<string>();		

	void Awake()
	{

	}

	void Start()
	{
        GetMaterialRecursively(gameObject, string.Empty);
        if (LoadMaterial != null)
        {
            foreach (KeyValuePair<string, Material> pair in LoadMaterial)
        	{
                string tname = pair.Key.Replace(" (Instance)", string.Empty);      		
				pair.Value.mainTexture = TexturePool.instance.GetTexture(tname);
                if (pair.Value.mainTexture == null)
                {
                    string bundlename = TexturePool.instance.GetBundleName(tname);
                    // An empty bundle name is skipped. The list check stops two materials that
                    // need the same bundle from starting two loads.
                    if (bundlename.Length > 0 && !LoadingTexture.Contains(bundlename))
                    {
                        PatchManager.instance.RunLoadBundle(bundlename, LoadTexture);
                        LoadingTexture.Add(bundlename);
                    }
                }
            }
            // Also covers same-named materials that are not keys in LoadMaterial, because only the
            // first material with each name was stored.
            SetMaterialRecursively(gameObject, string.Empty);                
        }
	}

    void Update()
    {
    }

	void GetMaterialRecursively(GameObject go, string parentpath)
	{	
		// Renderer.materials gives per-renderer material instances whose names end in "
		// (Instance)", which is why that suffix is stripped before name lookups.
		if(go.renderer != null)
		{
            if (go.renderer.materials.Length > 0)
            {		
                foreach (Material mat in go.renderer.materials)
                {
                    if (mat.mainTexture == null)
                    {
                        if(LoadMaterial == null)
                        LoadMaterial = new Dictionary<string, Material>();
                        string tname = mat.name.Replace(" (Instance)", string.Empty);
                        if (!LoadMaterial.ContainsKey(tname))
                        {
                            LoadMaterial.Add(tname , mat);
                        }
                    }
                }
            }
		}
		
		foreach(Transform child in go.transform)
		{
			GetMaterialRecursively(child.gameObject , parentpath);
		}
	}

    void SetMaterialRecursively(GameObject go, string parentpath)
	{	
		if(go.renderer != null)
		{
            if (go.renderer.materials.Length > 0)
            {
                foreach (Material mat in go.renderer.materials)
                {
                    if (mat.mainTexture == null)
                    {
                        string tname = mat.name.Replace(" (Instance)", string.Empty);
                        mat.mainTexture = TexturePool.instance.GetTexture(tname);                       
                    }
                }
            }
		}

		foreach (Transform child in go.transform)
		{
			SetMaterialRecursively(child.gameObject, parentpath);
		}
	}

    /// <summary>
    /// Callback passed to PatchManager.RunLoadBundle. Only Texture2D objects are pooled.
    /// Unload(false) releases the bundle but keeps the loaded textures alive. The hierarchy is
    /// refreshed before RunBundleCallback is called for this bundle name. When the bundle is null,
    /// it still reapplies whatever the pool holds.
    /// </summary>
    void LoadTexture(string bundlename, AssetBundle bundle)
    {
        Debug.Log("LoadTexture " + bundlename + " , " + LoadMaterial.Count + " , " + bundle);
        if (bundle != null)
        {
            Object[] objects = bundle.LoadAll();
            foreach (Object obj in objects)
            {
                if (obj.GetType() == typeof(Texture2D))
                {                    
                    TexturePool.instance.SetTexture((Texture2D)obj);
                }
            }
            bundle.Unload(false);
            SetMaterialRecursively(gameObject, string.Empty);
            PatchManager.instance.RunBundleCallback(bundlename);
        }
        else //텍스쳐로드실패
        {
            SetMaterialRecursively(gameObject, string.Empty);
        }
    }

    /// <summary>
    /// Reapplies pooled textures after a half-second delay.
    /// </summary>
    IEnumerator SetTextureMaterial()
	{
		yield return new WaitForSeconds(0.5f);
		
		SetMaterialRecursively(gameObject , string.Empty);
	}

	/// <summary>
	/// Repeats Start's pass after clearing LoadMaterial. Bundles already in LoadingTexture are not
	/// requested again.
	/// </summary>
	public void UpdateTexture()
    {
        if (LoadMaterial != null)
        {
            LoadMaterial.Clear();
        }

		GetMaterialRecursively(gameObject , string.Empty);

        if (LoadMaterial != null)
        {
            foreach (KeyValuePair<string, Material> pair in LoadMaterial)
            {
                string tname = pair.Key.Replace(" (Instance)", string.Empty);
                pair.Value.mainTexture = TexturePool.instance.GetTexture(tname);
                if (pair.Value.mainTexture == null)
                {
                    string bundlename = TexturePool.instance.GetBundleName(tname);
                    if (bundlename.Length > 0 && !LoadingTexture.Contains(bundlename))
                    {
                        PatchManager.instance.RunLoadBundle(bundlename, LoadTexture);
                        LoadingTexture.Add(bundlename);
                    }
                }
            }
            SetMaterialRecursively(gameObject, string.Empty);
        }
	}
}
