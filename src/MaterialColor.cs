/*
 * Tints the listed materials on this object's child renderers for timed periods and sets them back
 * to white once every tint has expired. ChangeColor(time, cr) queues a tint with an expiry time.
 * The UpdateData coroutine checks about every 0.02 seconds, drops expired tints and applies the
 * most recently queued one that remains. m_ElapsedTime, advanced in Update, is the clock both
 * sides share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MaterialColor : MonoBehaviour
{
    public static readonly Color COLOR_DAMAGE = Color.red;  
    public static readonly Color COLOR_POSION = Color.green;
    public static readonly Color COLOR_ACID = Color.yellow;

    public Material[] materials; // 사용되는 머테리얼

    protected float m_ElapsedTime;

    public class CData
    {
        public float _Time;
        public int _Order;
        public Color _CR;

        public CData(float time, int order, Color cr)
        {
            _Time = time;
            _Order = order;
            _CR = cr;
        }
    }

    protected List<CData> m_Data = new List<CData>();
    protected List<Material> intanceMaterials = new List<Material>();

	/// <summary>
	/// Collects the per-renderer material instance of each renderer whose shared material is in the
	/// list, so tinting does not change the shared asset. A null list entry ends the scan early.
	/// </summary>
	void Awake()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		for(int i = 0; i < materials.Length; ++i)
		{
			if(null == materials[i])
				return;
			
			for(int j = 0; j < renderers.Length; ++j)
			{
				if(renderers[j].sharedMaterial == materials[i])
				{
					intanceMaterials.Add(renderers[j].material);
				}
			}
		}
	}
	
    public void Start()
    {
        StopCoroutine("UpdateData");      
        StartCoroutine("UpdateData");
    }

	void Update () 
	{
        m_ElapsedTime += Time.deltaTime;
	
	}

    Color m_LastColor = Color.white;

    /// <summary>
    /// Starts itself again with StartCoroutine at the end of each pass. Example: at elapsed 3.0, a
    /// tint queued with time 0.5 expires at 3.5. If no other tint remains, white returns on the
    /// first check at or after 3.5.
    /// </summary>
    IEnumerator UpdateData()
    {
        yield return new WaitForSeconds(0.02f);

        if (m_Data.Count != 0)
        {
            CData[] datas = m_Data.ToArray();
            for (int i = 0; i < datas.Length; ++i)
            {
                if (datas[i]._Time <= m_ElapsedTime)
                {
                    m_Data.Remove(datas[i]);
                }
            }

            if (m_Data.Count == 0)
            {
                ChangeColor(Color.white);
            }
            else
            {
                CData lastdata = m_Data[m_Data.Count - 1];
                if (m_LastColor != lastdata._CR)
                {
                    ChangeColor(lastdata._CR);
                }
            }
        }

        StartCoroutine("UpdateData");
    }

    public void ChangeColor(Color cr)
    {
        m_LastColor = cr;
        for(int i = 0; i < intanceMaterials.Count; ++i)
        {
	        if(null == intanceMaterials[i])
				continue;
				
            intanceMaterials[i].SetColor("_Color", cr);
        }
    }

    public void ChangeColor(float time, Color cr)
    {
        // The tint is not shown here; it appears on the next UpdateData check, and only if it is
        // the newest entry.
        m_Data.Add( new CData(m_ElapsedTime + time, 0, cr));
    }

    public void ClearColor()
    {
        if (m_Data.Count != 0)
        {
            ChangeColor(Color.white);
            m_Data.Clear();
        }
    }
}
