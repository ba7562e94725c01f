/*
 * Plays a reveal for a batch of reward cards, one card at a time, and ends by handing the whole
 * batch to a card viewer or a list popup. Show copies the batch into m_RewardList for that final
 * hand-off and keeps the caller's own list in m_list. NextShow consumes m_list from the front, so
 * the caller's list is empty once every card has been shown. Each NextShow resets the slot, badges
 * and particles, then ShowCard reveals the card after 0.4 seconds and enables objTouchScreen. The
 * next button advances only while objTouchScreen is active, so a tap during the delay is ignored;
 * skip jumps straight to the hand-off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectionCardGet : MonoBehaviour
{
	public UICardSlot mainSlot;
	public UIButton imgNewCard;
	public UIButton imgRareCard;
	public UIButton btnSkip;
	public UIButton btnNext;
	public GameObject objTouchScreen;
	public GameObject objBackGround;
	public GameObject objMainParticle;

	ParticleSystem[] psBackground;
	ParticleSystem[] psMainParticle;

	public enum eShowType
	{
		NONE,
		ONE,
		LIST_VIEW,
	}
	/// <summary>
	/// Chooses the hand-off at the end: ONE opens the card viewer on the first reward, LIST_VIEW
	/// opens the list popup, and NONE only hides.
	/// </summary>
	eShowType m_eShowType;
	List<WebCardData> m_RewardList = new List<WebCardData>();
	List<WebCardData> m_list;
	/// <summary>
	/// Raised by Hide after the particles stop and before the object is deactivated.
	/// </summary>
	static public event System.Action _EventHide;

	void Awake()
	{
		psBackground = objBackGround.GetComponentsInChildren<ParticleSystem>();
		psMainParticle = objMainParticle.GetComponentsInChildren<ParticleSystem>();
	}

	// Use this for initialization
	void Start()
	{
		transform.localPosition = new Vector3(0, 0, 500f);
		mainSlot.Init(0, new Vector2(200f, 280f));
		btnSkip.SetValueChangedDelegate(EventSkip);
		btnNext.SetValueChangedDelegate(EventNext);
	}
	void EventSkip(IUIObject obj)
	{
		switch (m_eShowType)
		{
			case eShowType.ONE:
				UICardViewer.Show(m_RewardList[0], false);
				break;
			case eShowType.LIST_VIEW:
				UIPopupCardGetList.instance.Show(m_RewardList);
				break;
		}
		Hide();
	}
	void EventNext(IUIObject obj)
	{
		if (objTouchScreen.activeSelf)
		{
			NextShow();
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Hide()
	{
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

		if (_EventHide != null)
			_EventHide();

		gameObject.SetActive(false);
	}

	IEnumerator ShowParticle(WebCardData c)
	{
		yield return new WaitForSeconds(1f);
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Play();
			}
		}
		StartCoroutine(ShowCard(c));
	}
	IEnumerator ShowCard(WebCardData c)
	{
		yield return new WaitForSeconds(0.4f);
		mainSlot.Show(c);
		objTouchScreen.SetActive(true);
		if (mainSlot._Table != null)
		{
			// A card counts as rare when its m_Rare is 5000 or more, so 5000 shows the rare badge
			// and 4999 shows the new-card badge.
			bool rare = (mainSlot._Table.m_Rare >= 5000);
			imgNewCard.Hide(rare);
			imgRareCard.Hide(!rare);

			// Type 1 cards play their illustration's voice, falling back to a fixed clip when the
			// row is missing or the voice is "0"; every other type plays a different fixed clip.
			if (mainSlot._Table.m_Type == 1)
			{
				illustTableRow il = TableManager._ILLUST.GetRow(mainSlot._Table.m_illustTable);
				if (il != null && il.m_Voice != "0")
				{
					M2Sound.Play(il.m_Voice);
				}
				else
				{
					M2Sound.Play("FX_VOICE_95");
				}
			}
			else
			{
				M2Sound.Play("FX_VOICE_94");
			}
		}
	}

	public void Show(List<WebCardData> list, eShowType type)
	{
		m_eShowType = type;
		gameObject.SetActive(true);
		m_RewardList.Clear();
		m_RewardList.AddRange(list);
		m_list = list;
		NextShow();
	}
	void NextShow()
	{
		// An empty list means every card has been revealed; with ONE this reads m_RewardList[0],
		// so ONE expects a batch of at least one card.
		if (m_list.Count == 0)
		{
			switch (m_eShowType)
			{
				case eShowType.ONE:
					UICardViewer.Show(m_RewardList[0], false);
					break;
				case eShowType.LIST_VIEW:
					UIPopupCardGetList.instance.Show(m_RewardList);
					break;
			}
			Hide();
			return;
		}

		mainSlot.ShowEmpty();
		objTouchScreen.SetActive(false);
		imgNewCard.Hide(true);
		imgRareCard.Hide(true);
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
				ps.Play();
			}
		}
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
				ps.Play();
			}
		}

		// Cards are taken from the front, so they are revealed in the caller's order.
		var card = m_list[0];
		m_list.RemoveAt(0);
		StartCoroutine(ShowCard(card));
	}
}
