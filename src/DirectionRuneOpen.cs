/*
 * Plays a rune opening. Show starts every particle system under this object and hides the slot and
 * name; after 0.5 seconds ShowRune shows the rune with its frame, its name and a sound. The rune
 * slot is built once in Awake from prefabRuneSlot under trInfoSlot. Released mouse buttons are
 * ignored until ShowRune enables objTouchScreen, and after that one release closes the view and
 * stops the particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectionRuneOpen : MonoBehaviour
{
	public UIButton imgName;
	public UIDynamicText txtName;
	public GameObject objTouchScreen;
	public GameObject prefabRuneSlot;
	public Transform trInfoSlot;
	UIRuneSlot m_Slot;
	// Use this for initialization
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
		foreach(ParticleSystem ps in particles)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

		gameObject.SetActive(false);
	}

	public void Show(WebRuneData result)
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
		// Unlike the other reveals, nothing is cleared first, so systems that are already running
		// keep their particles.
		foreach (ParticleSystem ps in particles)
		{
			if (ps)
			{
				ps.Play();
			}
		}

		StartCoroutine(ShowRune(result));
	}
	IEnumerator ShowRune(WebRuneData result)
	{
		yield return new WaitForSeconds(0.5f);
		if (m_Slot)
		{
			m_Slot.Show(result, true);
		}
		objTouchScreen.SetActive(true);

		ItemTableRow item = TableManager._ITEM.GetRow(result._TableIndex);
		txtName.Text = M2String.ToName_SingleLine(item);
		txtName.Hide(false);
		imgName.Hide(false);
		M2Sound.Play("Fx_UI22_RuneGet");
	}
}
