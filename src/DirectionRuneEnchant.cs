/*
 * Plays a rune enchant result. Show clears every particle system under this object; 0.5 seconds
 * later the effect group matching the rune's item effect type plays, and after 0.5 more seconds
 * the rune, its name and a result image appear. Awake builds the rune slot once from
 * prefabRuneSlot under trInfoSlot, and later methods touch the slot only if it exists. A released
 * mouse button closes the view, but only after ShowRune has enabled objTouchScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectionRuneEnchant : MonoBehaviour
{
	public UIButton imgName;
	public UIDynamicText txtName;
	public GameObject objTouchScreen;
	public GameObject prefabRuneSlot;
	public GameObject[] objResult;
	public UIStateToggleBtn imgResult;
	public Transform trInfoSlot;
	UIRuneSlot m_Slot;
	void Awake()
	{
		transform.localPosition = Vector3.zero;
		if (m_Slot == null)
		{
			GameObject obj = Instantiate(prefabRuneSlot) as GameObject;
			obj.transform.parent = trInfoSlot;
			obj.transform.localPosition = Vector3.zero;
			m_Slot = obj.GetComponent<UIRuneSlot>();
			m_Slot.SetSize(new Vector3(110f, 110f));
		}
	}

	void EventOK(IUIObject obj)
	{
		Hide();
	}

	// Update is called once per frame
	void Update()
	{
		if (objTouchScreen.activeSelf)
		{
			if (Input.GetMouseButtonUp(0))
			{
				Hide();
			}
		}
	}
	public void Hide()
	{
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particles)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

		gameObject.SetActive(false);
	}

	public void Show(WebRuneData result, bool tf)
	{
		gameObject.SetActive(true);
		objTouchScreen.SetActive(false);
		if (m_Slot)
		{
			m_Slot.Hide();
		}
		imgName.Hide(true);
		txtName.Hide(true);
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particles)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

		// The result image takes toggle state 1 when tf is true and 0 otherwise, and it stays
		// hidden until ShowRune.
		imgResult.SetToggleState(tf ? 1 : 0);
		imgResult.Hide(true);
		transform.localPosition = Vector3.zero;
		StartCoroutine(ShowParticle(result));
	}

	IEnumerator ShowParticle(WebRuneData result)
	{
		yield return new WaitForSeconds(0.5f);
		ItemTableRow item = TableManager._ITEM.GetRow(result._TableIndex);
		// The effect type indexes objResult; a missing row, or a type outside 0 to
		// objResult.Length - 1, plays no result effect, but the rune is still shown.
		if (item != null && item.m_EffectType >= 0 && item.m_EffectType < objResult.Length)
		{
			ParticleSystem[] particles = objResult[item.m_EffectType].GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ps in particles)
			{
				if (ps)
				{
					ps.Play();
				}
			}
		}
		StartCoroutine(ShowRune(result));
	}
	IEnumerator ShowRune(WebRuneData result)
	{
		yield return new WaitForSeconds(0.5f);
		if (m_Slot)
		{
			m_Slot.Show(result,true);
			m_Slot.HideFrame();
		}
		objTouchScreen.SetActive(true);

		ItemTableRow item = TableManager._ITEM.GetRow(result._TableIndex);
		txtName.Text = M2String.ToName_SingleLine(item);
		txtName.Hide(false);
		imgName.Hide(false);
		imgResult.Hide(false);
		M2Sound.Play("Fx_UI22_RuneGet");

	}
}
