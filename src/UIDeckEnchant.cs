/*
 * Drives the card enchant panel. The player picks one target card through the shared target window
 * and a queue of sacrifice cards through the card list. The panel shows the coin cost, the
 * experience gained and the enchant level that experience would reach. Card-list results arrive
 * through static events subscribed in OnEnable, and each change to the queue rebuilds the scroll
 * list and recomputes the totals. Start validates the choice, may ask for confirmation, and sends
 * an enchant request. On success a direction scene is loaded additively once and reused, and the
 * target slot is refreshed with the returned card a second later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIDeckEnchant : MonoBehaviour
{
	// Object
	public UIButton btnSelectSacrifice;
	public UIButton btnChangeSacrifice;
	public UIButton btnEnchantStart;
	public UIButton imgMaxEnchant;
	public UIDynamicText msgEnchantCost;
	public UIDynamicText txtEnchantCost;
	public UIDynamicText msgEnchantExp;
	public UIDynamicText txtEnchantExp;
	public UIDynamicText msgNextLevel;
	public UIDynamicText txtNextLevel;

	public UIDynamicText txtStartButton;
	public UIDynamicText txtScrificeChangeButton;
	public UIDynamicText txtScrificeSelectButton;

	public UIDynamicText txtSacrificeCount;

	public UIScrollList scrSacrificeList;
	public GameObject prefabSacrificeItem;

	public UIWindowDeckTarget wndTarget;

	/// <summary>
	/// Set only after the direction scene has loaded; it stays null until then, and StartDir waits
	/// on it.
	/// </summary>
	DirectionCardEnchant m_direction_Enchant;

	/// <summary>
	/// Sacrifice cards for the next enchant. Cards are matched by _Number when removed or compared
	/// with the target, and the whole field is reassigned to the list object the card list returns.
	/// </summary>
	protected List<WebCardData> m_SacrificeQueue = new List<WebCardData>();

	protected void Awake()
	{
	}

	protected void Start()
	{
		btnEnchantStart.SetValueChangedDelegate(EventEnchantStart);
		// Both sacrifice buttons open the same list; Update keeps only one of them visible at a
		// time.
		btnSelectSacrifice.SetValueChangedDelegate(EventSacrificeSelect);
		btnChangeSacrifice.SetValueChangedDelegate(EventSacrificeSelect);

		txtStartButton.Text = M2String.To("TXT_UI_ENCHANT_START");
		txtScrificeSelectButton.Text = M2String.To("TXT_UI_ENCHANT_SACRIFICE_SELECT");
		txtScrificeChangeButton.Text = M2String.To("TXT_UI_ENCHANT_SACRIFICE_CHANGE");

		msgEnchantCost.Text = M2String.To("TXT_UI_ENCHANT_TOTAL_COST");
		msgEnchantExp.Text = M2String.To("TXT_UI_ENCHANT_GET_EXP");
		msgNextLevel.Text = M2String.To("TXT_UI_ENCHANT_NEXT_LEVEL");

		txtEnchantExp.Text = "0";
		txtNextLevel.Text = string.Empty;
	}

	public void	Hide()
	{
		wndTarget.Hide(UIWindowDeckTarget.eType.ENCHANT);
		wndTarget._EventTabButton -= EventTabTargetButton;
		wndTarget._EventTabSlot -= EventTabTargetSlot;

		// Clearing the queue and refreshing here resets the count, cost and experience labels
		// while the panel is still active.
		m_SacrificeQueue.Clear();
		UpdateSacrificeQueue();

		gameObject.SetActive(false);
		// Hidden panels are pushed to z 100; Show puts them back at the origin.
		gameObject.transform.localPosition = new Vector3(0f, 0f, 100f);
	}

	public void	Show()
	{
		m_SacrificeQueue.Clear();
		// Hide clears only the queue, so the scroll list is emptied here to match it.
		scrSacrificeList.ClearList(true);

		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = Vector3.zero;

		imgMaxEnchant.Hide(true);

		txtEnchantCost.Text = "0";
		txtEnchantCost.SetColor(DEFINE.crCoin);

		wndTarget.Show(UIWindowDeckTarget.eType.ENCHANT);
		// Handlers are added on every Show and removed again in Hide.
		wndTarget._EventTabButton += EventTabTargetButton;
		wndTarget._EventTabSlot += EventTabTargetSlot;

		UpdateSacrificeQueue();

		// A direction left over from an earlier enchant is hidden when the panel reopens.
		HideDir();

		// During the enchant tutorial the pointer is hidden while the intro event box plays;
		// EventTalkEnd then points at the target button.
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
		{
			
			UITutorialPoint.instance.Hide(true);

			UIEventBox.Show(TutorialManager._Data.m_Event_Enchant_Start, false, EventTalkEnd);
			return;

		}

	}

	void EventTalkEnd()
	{
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
		{
			UITutorialPoint.instance.Show(wndTarget.btnTarget.transform, M2String.To("TXT_TUTORIAL_ENCHANT_TARGET"), false);
			return;
		}
	}

	/// <summary>
	/// Each frame shows the select button when the queue is empty and the change button otherwise.
	/// Hide is called only when a button's visible state has to flip.
	/// </summary>
	protected void Update()
	{
		if (m_SacrificeQueue.Count == 0)
		{
			if (btnSelectSacrifice.IsHidden())
			{
				btnSelectSacrifice.Hide(false);
				txtScrificeSelectButton.Hide(false);
			}
		}
		else
		{
			if (btnSelectSacrifice.IsHidden() == false)
			{
				btnSelectSacrifice.Hide(true);
				txtScrificeSelectButton.Hide(true);
			}
		}

		if (m_SacrificeQueue.Count != 0)
		{
			if (btnChangeSacrifice.IsHidden())
			{
				btnChangeSacrifice.Hide(false);
				txtScrificeChangeButton.Hide(false);
			}
		}
		else
		{
			if (btnChangeSacrifice.IsHidden() == false)
			{
				btnChangeSacrifice.Hide(true);
				txtScrificeChangeButton.Hide(true);
			}
		}
	}

	/// <summary>
	/// The card-list and enchant-success events are static, so this panel receives them only while
	/// it is enabled.
	/// </summary>
	void	OnEnable()
	{
		UICardList._EventCardTab += EventCardTab;
		UICardList._EventButtonSelect += EventCardListButtonSelect;
		M2Web_Card.WebEnchantCard._EventSuccess += WebEnchantCardSuccess;
	}

	void  OnDisable()
	{
		UICardList._EventCardTab -= EventCardTab;
		UICardList._EventButtonSelect -= EventCardListButtonSelect;
		M2Web_Card.WebEnchantCard._EventSuccess -= WebEnchantCardSuccess;
		// Also removes the handler that StartDir adds, in case the panel is disabled while a
		// direction is showing.
		DirectionCardEnchant._EventHide -= EventDirectionHide;
	}

	private void	EventTabTargetButton()
	{
		M2Sound.PlayButtonSuc();

		UICardList.Show(UICardList.eState.SHOW_ENCHANT_TARGET);
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
		{
			UITutorialPoint.instance.Show(new Vector3(380,-215,0), M2String.To("TXT_TUTORIAL_SELECT_CARD"));
		}
	}

	private void	EventTabTargetSlot(UICardSlot slot)
	{
		M2Sound.PlayButtonSuc();

		UICardList.Show(UICardList.eState.SHOW_ENCHANT_TARGET, slot._CD);
	}

	private void EventSacrificeSelect(IUIObject obj)
	{
		M2Sound.PlayButtonSuc();

		// The current queue is passed in. The edited result comes back later through
		// EventCardListButtonSelect, so the refresh below reflects only the queue as it is now.
		UICardList.Show(UICardList.eState.SHOW_ENCHANT_SACRIFICE, m_SacrificeQueue);

		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
		{
			UITutorialPoint.instance.Show(new Vector3(380, -215, 0), M2String.To("TXT_TUTORIAL_SELECT_CARD"));
		}

		UpdateSacrificeQueue();
	}

	/// <summary>
	/// Recomputes the count label, the total coin cost (colored by DEFINE.CR from cost and current
	/// coins), the total experience and the projected enchant level.
	/// </summary>
	private void UpdateSacrificeQueue()
	{
		txtSacrificeCount.Text = M2String.To("TXT_UI_ENCHANT_SACRIFICE_COUNT") + "  " + m_SacrificeQueue.Count.ToString();

		int totalCost = WebCardData.GetTotalEnchantCost(m_SacrificeQueue);
		txtEnchantCost.Text = totalCost.ToString("N0");
		txtEnchantCost.SetColor(DEFINE.CR(totalCost, M2Web_User._Coin));

		int totalExp = WebCardData.GetTotalSacrificeExp(m_SacrificeQueue, wndTarget._CardData);
		txtEnchantExp.Text = totalExp.ToString("N0");

		WebCardData target = wndTarget._CardData;
		if (target == null)
		{
			txtNextLevel.Text = string.Empty;
		}
		else
		{
			// Walks the card table along m_NextID from the target's row, subtracting each row's
			// m_EnchantExp from the total. It stops at a missing row, at max enchant, when
			// experience runs short, or when a row points to itself; the level shown is the last
			// visited row's m_Enchant. Example: row at enchant 1 needs 100, next row at enchant 2
			// needs 150, total 200: 200-100=100 moves on, 100-150 is negative, so 2 is shown.
			int	n = target._TableIndex;
			int enchant = 0;
			int exp = totalExp;
			while (true)
			{
				CardTableRow row = TableManager._CARD.GetRow(n);
				if (row == null)
				{
					break;
				}
				
				enchant = row.m_Enchant;
				
				if (row.m_Enchant == row.m_MaxEnchant)
				{
					break;
				}
				exp -= row.m_EnchantExp;
				if (exp < 0)
				{
					break;
				}
				if (n == row.m_NextID)
				{
					break;
				}
				n = row.m_NextID;
			}
			txtNextLevel.Text = enchant.ToString("N0");
		}
	}

	/// <summary>
	/// Checks run in order: a target is chosen, the queue is not empty, the target is below max
	/// enchant, and there are enough coins. The first two failures also open the matching card
	/// list.
	/// </summary>
	private void EventEnchantStart(IUIObject obj)
	{
		WebCardData target = wndTarget._CardData;

		if (target == null)
		{
			EventTabTargetButton();
			UIMessageBox.ShowMessageBox("MSG_CARD_ENCHANT_SELECT_TARGET");
			return;
		}

		if (m_SacrificeQueue.Count == 0)
		{
			EventSacrificeSelect(null);
			UIMessageBox.ShowMessageBox("MSG_CARD_ENCHANT_SELECT_SACRIFICE");
			return;
		}

		CardTableRow targetRow = TableManager._CARD.GetRow(target._TableIndex);
		if (targetRow.m_Enchant == targetRow.m_MaxEnchant)
		{
			UIMessageBox.ShowMessageBox("MSG_CARD_ENCHANT_TARGET_MAX");
			return;
		}

		// The coin check below uses this sum, rebuilt from the table rows of the queued cards.
		int	totalEnchantCost = 0;
		bool	isRareOver = false;
		bool	hadSpecial = false;
		foreach (WebCardData row in m_SacrificeQueue)
		{
			CardTableRow srow = TableManager._CARD.GetRow(row._TableIndex);
			if (srow != null)
			{
				totalEnchantCost += srow.m_EnchantCost;

			}
			if (isRareOver == false)
			{
				// Once any sacrifice has m_Rare of 3000 or more, the flag stays set and a yes/no
				// confirmation is shown before sending.
				isRareOver = srow.m_Rare >= 3000;
			}
			if (hadSpecial == false && srow.m_Type != 11)
			{
				hadSpecial = srow.m_Enchant == srow.m_EnchantExp;
			}
		}

		if (M2Web_User._Coin < totalEnchantCost)
		{
			UIMessageBox.ShowMessageBox("MSG_NOT_ENOUGH_GOLD");
			return;
		}

		// Once the checks pass, the tutorial moves on to its end-of-enchant and battle-field
		// steps, ahead of any rare confirmation.
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
		{
			TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT);
			
			TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_END_ENCHANT);
			
			TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_READY_BATTLE_FIELD);

			UITutorialPoint.instance.Hide(true);
		}

		if (isRareOver)
		{
			UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_RARE_ENCHANT"), M2String.To("POPUP_MESSAGE_RARE_ENCHANT"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupEnchantRare);
		}
		else
		{
			EventMessagePopupEnchantRare(true);
		}
	}

	/// <summary>
	/// Receives the popup answer, or true directly when no rare sacrifice is queued. Only a yes
	/// sends the request, and its success comes back through WebEnchantCardSuccess.
	/// </summary>
	void EventMessagePopupEnchantRare(bool tf)
	{
		if (tf == true)
		{
			M2Sound.Play("Fx_UI15_EnchantST");
			
			M2Web.SendData(new M2Web_Card.WebEnchantCard(wndTarget._CardData, m_SacrificeQueue), true);
			
			M2SDK.Tracking("card_reinforce", string.Empty, false);
		}
	}

	private void EventInfoSelect(IUIObject obj)
	{
		UICardList.Hide();
	}

	/// <summary>
	/// Returning false rejects the tapped card: in the sacrifice list the current target, matched
	/// by _Number, cannot be picked. Every other tap is accepted.
	/// </summary>
	private bool EventCardTab(UICardList.eState e, UICardContainer c)
	{
		switch (e)
		{
			case UICardList.eState.SHOW_ENCHANT_SACRIFICE:
				{
					if (wndTarget._CardData != null && wndTarget._CardData._Number == c._CD._Number)
					{
						UIMessageBox.ShowMessageBox("MSG_SELECT_ENCHANT_TARGET");
						return false;
					}
					if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
					{
						UITutorialPoint.instance.Show(new Vector2(-245, -12), M2String.To("TXT_TUTORIAL_CHANGE_OK"));
					}
				}
				break;
			case UICardList.eState.SHOW_ENCHANT_TARGET:
				{
					if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
					{
						UITutorialPoint.instance.Show(new Vector2(-245, -12), M2String.To("TXT_TUTORIAL_CHANGE_OK"));
					}
				}
				break;
		}

		return true;
	}

	private void EventCardListButtonSelect(UICardList.CResData data)
	{
		if (data.isOK == true)
		{
			switch (data.lastState)
			{
				case UICardList.eState.SHOW_ENCHANT_TARGET:
					// A new target is taken out of the queue, so one card is never both target and
					// sacrifice.
					m_SacrificeQueue.RemoveAll((rhs) => rhs._Number == data.Data._Number);

					wndTarget.SetTargetSlot(data.Data);
					wndTarget.UpdateTargetSlotExp(WebCardData.GetTotalSacrificeExp(m_SacrificeQueue, wndTarget._CardData));

					CreateSacrificeList();
					UpdateSacrificeQueue();
					if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
					{
						UITutorialPoint.instance.Show(btnSelectSacrifice.transform, M2String.To("TXT_TUTORIAL_SACRIFICE_TARGET"), false);
					}
					break;

				case UICardList.eState.SHOW_ENCHANT_SACRIFICE:
					m_SacrificeQueue = data.DataList;

					// The target slot's experience preview uses the same total as the panel label.
					wndTarget.UpdateTargetSlotExp(WebCardData.GetTotalSacrificeExp(m_SacrificeQueue, wndTarget._CardData));

					CreateSacrificeList();
					UpdateSacrificeQueue();
					if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
					{
						UITutorialPoint.instance.Show(btnEnchantStart.transform, M2String.To("TXT_TUTORIAL_ENCHANT_START"), false);
					}
					break;
			}
		}

		// The card list is closed whether the choice was confirmed or cancelled.
		UICardList.Hide();
	}

	private void CreateSacrificeList()
	{
		// 기존 리스트 삭제
		scrSacrificeList.ClearList(true);

		// 새로운 리스트 생성
		foreach (WebCardData row in m_SacrificeQueue)
		{
			UISacrificeContainer container = scrSacrificeList.CreateItem(prefabSacrificeItem) as UISacrificeContainer;
			container.Show(row, EventSacrificeDelete);
		}

		// The slider is hidden when UnviewableArea is zero or less, that is, when there is nothing
		// to scroll.
		if (scrSacrificeList.slider != null)
		{
			scrSacrificeList.slider.Hide(scrSacrificeList.UnviewableArea <= 0);
		}
		
		scrSacrificeList.UpdateCamera();
	}

	/// <summary>
	/// Removes every queued card with the tapped container's _Number and drops just that container.
	/// It then refreshes the totals and the target's experience preview.
	/// </summary>
	private void EventSacrificeDelete(UISacrificeContainer obj)
	{
		M2Sound.PlayButtonSuc();
		m_SacrificeQueue.RemoveAll((rhs) => rhs._Number == obj._CD._Number);
		
		scrSacrificeList.RemoveItem(obj, true);
		
		UpdateSacrificeQueue();
		
		wndTarget.UpdateTargetSlotExp(WebCardData.GetTotalSacrificeExp(m_SacrificeQueue, wndTarget._CardData));
	}

	/// <summary>
	/// Runs when the enchant direction hides. It closes the enchant tutorial with its ending event.
	/// If the target's row is now at max enchant, it then tells the player whether m_MaxLimit has
	/// also been reached.
	/// </summary>
	private void EventDirectionHide()
	{
		// 튜토리얼
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_END_ENCHANT) == true)
		{
			UIEventBox.Show(TutorialManager._Data.m_Event_Enchant_End);
			TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_END_ENCHANT);
		}
		// 강화 완료 토스트 메시지
		if (wndTarget._CardData == null)
		{
			return;
		}

		CardTableRow targetRow = TableManager._CARD.GetRow(wndTarget._CardData._TableIndex);
		if (targetRow == null)
		{
			return;
		}

		if (targetRow.m_Enchant == targetRow.m_MaxEnchant)
		{
			if (targetRow.m_Limit == targetRow.m_MaxLimit)
			{
				UIMessageBox.ShowMessageBox("MSG_CARD_AROUSAL_LIMIT_NOTIFY");
			}
			else
			{
				UIMessageBox.ShowMessageBox("MSG_CARD_ENCHANT_LIMIT_NOTIFY");
			}
		}
	}

	/// <summary>
	/// Labels are zeroed at once while the direction plays. The queue and the target slot are
	/// replaced only after the one-second delay in CorUpdateEnchantData.
	/// </summary>
	private void WebEnchantCardSuccess(M2Web_Card.WebEnchantCard.CResult info)
	{
		txtEnchantCost.Text = "0";
		txtEnchantCost.SetColor(DEFINE.crCoin);
		txtEnchantExp.Text = "0";
		txtNextLevel.Text = string.Empty;
		txtSacrificeCount.Text = "0";

		ShowDir(info);

		StartCoroutine(CorUpdateEnchantData(info._Result));
	}

	IEnumerator CorUpdateEnchantData(WebCardData data)
	{
		yield return new WaitForSeconds(1f);

		m_SacrificeQueue.Clear();
		scrSacrificeList.ClearList(true);
		wndTarget.SetTargetSlot(data);
	}

	/// <summary>
	/// Skipped while a level is loading. The scene load starts only when no direction is known yet,
	/// and StartDir waits for it either way.
	/// </summary>
	void ShowDir(M2Web_Card.WebEnchantCard.CResult info)
	{
		if (Application.isLoadingLevel == true)
		{
			return;
		}

		if (null == m_direction_Enchant)
		{
			StartCoroutine(LoadDir());
		}
		
		StartCoroutine(StartDir(info));
	}

	IEnumerator LoadDir()
	{
		// Loads the scene at build index 13 additively, then looks up the DirectionCardEnchant it
		// contains.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(13);
		yield return async;
		
		m_direction_Enchant = FindObjectOfType(typeof(DirectionCardEnchant)) as DirectionCardEnchant;
	}

	IEnumerator StartDir(M2Web_Card.WebEnchantCard.CResult info)
	{
		// 다이렉션을 다 불러올 때까지 대기
		while (null == m_direction_Enchant)
		{
			yield return null;
		}

		// The direction clears its handler on each hide, so it is added again for each showing.
		DirectionCardEnchant._EventHide -= EventDirectionHide;
		DirectionCardEnchant._EventHide += EventDirectionHide;
		m_direction_Enchant.Show(info);

		yield return null;

	}

	void HideDir()
	{
		if (null != m_direction_Enchant)
		{
			m_direction_Enchant.Hide();
		}
	}
}
