using UnityEngine;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{

	Dictionary<string, List<EffectBase>> m_EffectList = new Dictionary<string, List<EffectBase>>();
	private static EffectManager  	s_this = null;
	
	public static EffectManager		instance
	{
		get
		{
			if(null == s_this)
			{
				s_this = FindObjectOfType(typeof (EffectManager)) as EffectManager;
			}
			if(null == s_this)
			{
				GameObject go = new GameObject(typeof(EffectManager).ToString());
				s_this = go.AddComponent<EffectManager>();
			}
			return s_this;
		}
	}
	
	public EffectBase	PlayEffect(string path, Vector3 pos)
	{
		if(path == string.Empty || path == "0") return null;

		if(!m_EffectList.ContainsKey(path))
		{
			m_EffectList.Add(path, new List<EffectBase>());
		}
		
		m_EffectList[path].RemoveAll(rhs => rhs == null);
		EffectBase eff = m_EffectList[path].Find(rhs => !rhs.gameObject.activeSelf);
		
		if(null == eff)
		{
			#if UNITY_WP8
			Object effect = MATWP8.Loader.instance.Load(path);
			#else
			Object effect = Resources.Load(path);
			#endif
			
			if(null == effect)
			{
				return null;
			}
		
			GameObject go = (GameObject)Instantiate(effect);
			
			go.transform.parent = transform;
			eff = go.AddComponent<EffectBase>();
			m_EffectList[path].Add(eff);
		}
		
		eff.Show(pos);
		return eff;
	}
	
	public EffectBase	PlayEffect(string path, Transform par, int rotationIdentity)
	{
		if(path == string.Empty || path == "0") return null;
		
		if(!m_EffectList.ContainsKey(path))
		{
			m_EffectList.Add(path, new List<EffectBase>());
		}

		m_EffectList[path].RemoveAll(rhs => rhs == null);
		EffectBase eff = m_EffectList[path].Find(rhs => !rhs.gameObject.activeSelf);
		
		if(null == eff)
		{
			#if UNITY_WP8
			Object effect = MATWP8.Loader.instance.Load(path);
			#else
			Object effect = Resources.Load(path);
			#endif
			
			if(null == effect)
			{
				return null;
			}
			
			GameObject go = (GameObject)Instantiate(effect);

			eff = go.AddComponent<EffectBase>();
			m_EffectList[path].Add(eff);
		}

		eff.transform.parent = par;
		if(rotationIdentity == 1)
			eff.transform.localRotation = Quaternion.identity;
		eff.Show(Vector3.zero);
		return eff;
	}
}
