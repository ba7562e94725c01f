/*
 * Plays a rune mix in three stages. Background particles and a sound start at once; after 1 second
 * the effect for the given grade and the effect for the result's item type play; after 3.5 more
 * seconds the rune, title and name appear. The rune slot is built once in Awake under trInfoSlot.
 * Hide and Show both stop every particle system found under this object, so each Show starts from
 * a clean state. A released mouse button closes the view once ShowRune has enabled objTouchScreen.
 */
using System.Collections;
using UnityEngine;

public class DirectionRuneMix : MonoBehaviour
{
	public GameObject objTitle;
	public GameObject objTouchScreen;
	public UIButton imgName;
	public UIDynamicText txtName;
	public GameObject[] objChoice;
	public GameObject[] objResult;
	public GameObject objBackGround;
	ParticleSystem[] psBackground;
	public GameObject prefabRuneSlot;
	public Transform trInfoSlot;
	UIRuneSlot m_Slot;

	void Awake()
	{
		psBackground = objBackGround.GetComponentsInChildren<ParticleSystem>();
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
	public void Show(int grade, WebRuneData result)
	{
		gameObject.SetActive(true);
		if (m_Slot)
		{
			m_Slot.Hide();
		}
		imgName.Hide(true);
		txtName.Hide(true);
		objTitle.SetActive(false);
		objTouchScreen.SetActive(false);
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particles)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}
		// Runs after the stop-all pass, so the background keeps playing even if its systems sit
		// under this object.
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Play();
			}
		}

		M2Sound.Play("Fx_UI23_RuneMX");
		StartCoroutine(ShowParticle(grade,result));
	}
	IEnumerator ShowParticle(int grade,WebRuneData result)
	{
		yield return new WaitForSeconds(1f);
		// The grade indexes objChoice directly; a grade outside the array plays no grade effect,
		// and the sequence continues.
		if (grade >= 0 && grade < objChoice.Length)
		{
			ParticleSystem[] particles = objChoice[grade].GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ps in particles)
			{
				if (ps)
				{
					ps.Play();
				}
			}
		}

		ItemTableRow item = TableManager._ITEM.GetRow(result._TableIndex);
		// A missing table row is replaced by a default row so the effect lookup below can still
		// run, and the missing index is logged.
		if (item == null)
        {
			item = new ItemTableRow();
			Debug.Log("rune mix : table is nothing : " + result._TableIndex);
		}

		if (item.m_EffectType >= 0 && item.m_EffectType < objResult.Length)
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
		yield return new WaitForSeconds(3.5f);
		if (m_Slot)
		{
			m_Slot.Show(result,true);
			m_Slot.HideFrame();
		}
		objTitle.SetActive(true);
		objTouchScreen.SetActive(true);
		ItemTableRow item = TableManager._ITEM.GetRow(result._TableIndex);
		// The name is shown only when the row exists, so a missing row leaves the name hidden
		// while the rune still appears.
		if (item != null)
		{
			imgName.Hide(false);
			txtName.Hide(false);
			txtName.Text = M2String.ToName_SingleLine(item);
		}
		M2Sound.Play("Fx_UI22_RuneGet");

	}
}
