/*
 * Draws a one-dimensional minimap. Every 0.02 seconds UpdateMap gives each targetable actor in
 * BaseAction._TARGET_LIST an icon keyed by its create index and places that icon along the bar by
 * its x position. Icons come from a pool in m_DestroyList, which Start fills with 20 and
 * ReturnIcon refills, while m_List holds the icons in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMinimap : MonoBehaviour
{
	public UIButton imgBG;
	public GameObject prefabIcon;
	protected float m_fSize;
	protected float m_fRelativeSize;
	public enum eType
	{
		eNONE = 0,
		eCORE_P,
		eCORE_E,
		eHERO,
		eBOSS,
		eUNIT,
		eENEMY,
		eFRIEND
	}
	public Dictionary<int, UIStateToggleBtn> m_List = new Dictionary<int, UIStateToggleBtn>();
	public List<UIStateToggleBtn> m_DestroyList = new List<UIStateToggleBtn>();

	// Use this for initialization
	void Start()
	{
		// Each pooled icon gets a slightly larger z offset, so overlapping icons keep a stable
		// draw order.
		for (int i = 0; i < 20; i++)
		{
			GameObject obj = (GameObject)Instantiate(prefabIcon);
			obj.transform.parent = transform;
			obj.transform.Rotate(Vector3.up, 180f);
			UIStateToggleBtn img = obj.GetComponent<UIStateToggleBtn>();
			img.Hide(true);
			img.SetOffset(new Vector3(0f, 0f, i * 0.01f));
			m_DestroyList.Add(img);
		}

		m_fSize = imgBG.width;
		imgBG.transform.localPosition = new Vector3(0f, 0f, -10f);
		float gap = Mathf.Abs(GameManager._DeadLineMin - GameManager._DeadLineMax);
		m_fRelativeSize = m_fSize / gap;
		StartCoroutine("UpdateMap");
	}
	UIStateToggleBtn GetIcon()
	{
		UIStateToggleBtn img = null;
		if (m_DestroyList.Count == 0)
		{
			GameObject obj = (GameObject)Instantiate(prefabIcon);
			obj.transform.parent = transform;
			obj.transform.Rotate(Vector3.up, 180f);
			img = obj.GetComponent<UIStateToggleBtn>();
			img.SetOffset(new Vector3(0f, 0f, m_List.Count * 0.01f));
		}
		else
		{
			img = m_DestroyList[0];
			img.Hide(false);
			m_DestroyList.RemoveAt(0);
		}

		return img;
	}
	void ReturnIcon(UIStateToggleBtn img)
	{
		img.Hide(true);
		m_DestroyList.Add(img);
	}
	IEnumerator UpdateMap()
	{
		yield return new WaitForSeconds(0.02f);
		BaseAction[] temp = BaseAction._TARGET_LIST.ToArray();
		// Starts as every key on the map; keys of actors still present are removed below, so what
		// remains belongs to actors that are gone.
		List<int> keyList = new List<int>(m_List.Keys);
		for (int i = 0; i < temp.Length; i++)
		{
			if (null == temp[i])
			{
				continue;
			}
			if (!DEFINE.IsTargeting(temp[i]._Data._DataType))
			{
				continue;
			}
			int idx = temp[i]._CreateIndex;
			if (!m_List.ContainsKey(idx))
			{
				UIStateToggleBtn obj = GetIcon();
				// The toggle state is the eType value: the left side maps to hero, friend or unit,
				// the other side to boss or enemy, and homes on either side get eNONE.
				if (temp[i]._Data._Alliance == DEFINE.eAlliance.LEFT)
				{
					if (temp[i]._Data._IsHero)
					{
						obj.SetToggleState((int)eType.eHERO);
					}
					else if (temp[i]._Data._IsHome)
					{
						obj.SetToggleState((int)eType.eNONE);
					}
					else if (temp[i]._Data._IsFriend)
					{
						obj.SetToggleState((int)eType.eFRIEND);
					}
					else
					{
						obj.SetToggleState((int)eType.eUNIT);
					}
				}
				else
				{
					if (temp[i]._Data._IsHome)
					{
						obj.SetToggleState((int)eType.eNONE);
					}
					else if (temp[i]._Data._IsBoss)
					{
						obj.SetToggleState((int)eType.eBOSS);
					}
					else
					{
						obj.SetToggleState((int)eType.eENEMY);
					}
				}
				m_List.Add(idx, obj);
			}
			else
			{
				keyList.Remove(idx);
			}
			if (m_List.ContainsKey(idx))
			{
				// Position is measured back from _DeadLineMax and clamped to the bar; with a scale
				// of 2 and _DeadLineMax 100, x 40 gives -120 and x 150 clamps to 0.
				float fx = (temp[i]._PosX - GameManager._DeadLineMax) * m_fRelativeSize;
				fx = Mathf.Max(fx, -m_fSize);
				fx = Mathf.Min(fx, 0f);
				m_List[idx].transform.localPosition = new Vector3(fx, 0f, -1f);
			}
		}
		for (int i = 0; i < keyList.Count; i++)
		{
			ReturnIcon(m_List[keyList[i]]);
			m_List.Remove(keyList[i]);
		}
		// Restarts itself by name, which keeps the refresh loop running.
		StartCoroutine("UpdateMap");
	}
}
