/*
 * Pools prefab instances loaded from Resources, keyed by resource path. GetGameObject hands out an
 * unrented instance or instantiates a new one, and ReturnObject deactivates an instance and marks
 * it free. GabageCollecting destroys free instances older than GC_TIME and drops keys that end up
 * with no instances. The pool is reached through the lazily created singleton, and it and its
 * instances persist across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectData
{
	public GameObject Object;
	/// <summary>
	/// True while the instance is handed out. Rented instances are never destroyed by
	/// GabageCollecting.
	/// </summary>
	public bool Rent;
	/// <summary>
	/// Set when the instance is created and again on each reuse, so age is measured from the last
	/// rental.
	/// </summary>
	public float CreateTime;
}

public class GameObjectPool : MonoBehaviour {
	
    static GameObjectPool s_this;

	/// <summary>
	/// The first access creates a host GameObject and adds the pool. Init's null check makes a
	/// second initialisation after Awake do nothing.
	/// </summary>
	public static GameObjectPool instance
	{
		get
		{
			if(null == s_this)
			{
				GameObject go = new GameObject(typeof(GameObjectPool).ToString());
				s_this = go.AddComponent<GameObjectPool>();
                s_this.Init();
			}

			return s_this;
		}
	}

	/// <summary>
	/// Seconds, used both as the minimum gap between collection passes and as the age a free
	/// instance must exceed to be destroyed.
	/// </summary>
	public float GC_TIME = 300;
	

	private Dictionary<string, ObjectData> GameObjectList;
	private List<string> RemoveObjectList;
	private float PrevGabageCollectingTime;

	void Awake()
	{
		//씬이 바뀌어도 사라지지 않는다
        Object[] pools = FindObjectsOfType(GetType());
		// If another pool already exists, this one returns early: it does not become the singleton
		// and is not kept across scene loads.
		if(pools.Length>1)
		{
			return;
		}

		DontDestroyOnLoad(transform.gameObject);

        s_this = this;
        Init();
	}

    void Init()
    {
        if (GameObjectList == null)
        {
            GameObjectList = new Dictionary<string, ObjectData>();
            PrevGabageCollectingTime = Time.realtimeSinceStartup;
            RemoveObjectList = new List<string>();
        }

    }

    void Start()
    {
		if(GameObjectList == null)
		{
	        GameObjectList = new Dictionary<string, ObjectData>();
			PrevGabageCollectingTime = Time.realtimeSinceStartup;
            RemoveObjectList = new List<string>();

		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Reuses the first free instance under this key. If none is free, it instantiates another, so
	/// the list only grows until a collection pass.
	/// </summary>
	public GameObject GetGameObject(string objectkey)
	{
        if(GameObjectList.ContainsKey(objectkey))
		{
            ObjectData object_data = GameObjectList[objectkey];
			
			//현재 떠 있는 오브젝트가 있는지 확인
			for(int i=0;i<object_data.ObjectList.Count;i++)
			{
				if(object_data.ObjectList[i].Rent==false)
				{
					GameObjectList[objectkey].ObjectList[i].CreateTime = Time.realtimeSinceStartup;
					GameObjectList[objectkey].ObjectList[i].Rent = true;
					
					SetActiveRecursively(object_data.ObjectList[i].Object,true);
                    
					return object_data.ObjectList[i].Object;
				}
			}
			
			
			// The new instance is parented under the pool and marked DontDestroyOnLoad so it
			// survives scene loads with the pool.
			GameObjectData new_data = new GameObjectData();
            new_data.Object = (GameObject)Instantiate(Resources.Load(objectkey));

			new_data.Rent = true;
            new_data.Object.transform.parent = transform;
			new_data.CreateTime = Time.realtimeSinceStartup;
			DontDestroyOnLoad(new_data.Object);
			
			object_data.ObjectList.Add(new_data);
			return new_data.Object;
		}
        else
        {
            ObjectData new_obj_data;
            //만들어본적이 없는 오브젝트 키
            new_obj_data = new ObjectData();
            new_obj_data.ObjectList = new List<GameObjectData>();
            GameObjectData gamobj_data = new GameObjectData();
            

            //스페셜 예외처리
            if (objectkey.Contains("UIx_EFFECTLAYER") == true)
            {
                return null;
            }
            else
            {
                gamobj_data.Object = (GameObject)Instantiate(UnityEngine.Resources.Load(objectkey));
            }

            gamobj_data.Rent = true;

            gamobj_data.Object.transform.parent = transform;
            gamobj_data.CreateTime = Time.realtimeSinceStartup;
            DontDestroyOnLoad(gamobj_data.Object);

            
            new_obj_data.ObjectList.Add(gamobj_data);
            GameObjectList.Add(objectkey, new_obj_data);


            return gamobj_data.Object;
        }
	}
	
	/// <summary>
	/// Matches by reference within the key's list. An unknown key is only logged and nothing is
	/// deactivated.
	/// </summary>
	public void ReturnObject(string key, GameObject obj)
	{
		if(GameObjectList.ContainsKey(key))
		{
			ObjectData object_data = GameObjectList[key];
			for(int i=0;i<object_data.ObjectList.Count;i++)
			{
				if(object_data.ObjectList[i].Object == obj)
				{
					SetActiveRecursively(object_data.ObjectList[i].Object,false);
					
					GameObjectList[key].ObjectList[i].Rent = false;
				}
			}
		}
		else
		{
			Debug.Log("-- Fatal Error!! 1 " + key);
		}
	}
	
	
	public void GabageCollecting()
	{
		// With GC_TIME 300 and the last pass at 100 seconds, the pass runs only after 400 seconds.
		// The timer resets only after a pass that actually runs.
		float diff = Time.realtimeSinceStartup - PrevGabageCollectingTime;
		if(diff <= GC_TIME)
		{
			return;
		}
		
		RemoveObjectList.Clear();

		Debug.Log("-- Gabage Collecting Start...");
		foreach(KeyValuePair<string, ObjectData> pair in GameObjectList)
		{
			ObjectData obj_data = pair.Value;
			
			for(int a=0;a<obj_data.ObjectList.Count;a++)
			{
				if(obj_data.ObjectList[a].Rent == true)
				{
					continue;
				}

				// After RemoveAt shifts later items down, a-- makes the next iteration check the
				// item now at this index.
				if(Time.realtimeSinceStartup - obj_data.ObjectList[a].CreateTime > GC_TIME)
				{
					Destroy(obj_data.ObjectList[a].Object);					
					
					Debug.Log("-- Gabage Collecting remove child..." + pair.Key + " , Rent:" + obj_data.ObjectList[a].Rent); 
	
					obj_data.ObjectList.RemoveAt(a);
	
					a--;
				}
				
				// Keys are collected here and removed after the loop, because removing from the
				// dictionary while it is being enumerated throws.
				if(obj_data.ObjectList.Count == 0)
				{
					Debug.Log("-- -- Gabage Collecting remove ready..." + pair.Key);
					
					RemoveObjectList.Add(pair.Key);
				}
			}
		}
		
		
		for(int i=0;i<RemoveObjectList.Count;i++)
		{
			Debug.Log("-- Gabage Collecting remove..." + RemoveObjectList[i]);
			GameObjectList.Remove(RemoveObjectList[i]);
		}

		Debug.Log("-- Gabage Collecting End...");
		
		PrevGabageCollectingTime = Time.realtimeSinceStartup;
	}	
	
	
	/// <summary>
	/// Sets the flag on the object and then on every descendant, depth first.
	/// </summary>
	public void SetActiveRecursively(GameObject go, bool flag)
	{
		go.SetActive(flag);

        foreach(Transform oneobject in go.transform)
        {
            SetActiveRecursively(oneobject.gameObject, flag);
        }
	}
    
	/// <summary>
	/// Deactivates every pooled instance and marks it free without destroying it, so later requests
	/// reuse it.
	/// </summary>
	public void HideAll()
	{
		foreach(KeyValuePair<string,ObjectData> data in GameObjectList)
		{
			ObjectData object_data = data.Value;
			
			for(int i=0;i<object_data.ObjectList.Count;i++)
			{
                SetActiveRecursively(object_data.ObjectList[i].Object, false);
				
				data.Value.ObjectList[i].Rent = false;
			}
		}
	}

}
