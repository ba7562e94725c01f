/*
 * Drives the card refine panel. One target and one sacrifice card are chosen through the card list
 * and kept in the static WebCardData._RefineTarget and _RefineSacrifice, which Hide, Reset and a
 * successful refine all clear. Each selection refreshes the target slot, with its m_RevolutionCost
 * price, and swaps the sacrifice slot with its select button. Start checks both cards, the coins
 * and a next table row, then sends a class-up request. Its success event clears the selection and
 * plays a direction scene that is loaded additively once and reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDeckRefine : MonoBehaviour
{
	// Object
	public UIButton	btnStart;
	public UIButton	btnSacrificeSelect;
	public UICardSlot slotSacrifice;

	public UIDynamicText txtRefinePrice;
	public UIDynamicText txtRefineSacrificeMessage;
	public UIDynamicText txtRefineMessage;

	public UIDynamicText txtStartButton;
	public UIDynamicText txtSacrificeSelectButton;

	public UIWindowDeckTarget  wndTarget;

	DirectionCardRefine m_direction_Refine;

	protected void Awake()
	{
		// The sacrifice slot is sized 200 by 280, has its viewer turned off, and reopens the
		// sacrifice list when tapped.
		slotSacrifice.Init(0, new Vector2(200f, 280f), true);
		slotSacrifice._UseViewer = false;
		slotSacrifice._EventTab = EventRefineSacrificeSlot;

		HideDir();
	}

	protected void Start()
	{
		txtSacrificeSelectButton.Text = M2String.To("TXT_UI_REFINE_SACRIFICE_SELECT");
		txtStartButton.Text = M2String.To("TXT_UI_REFINE_START");
		txtRefineSacrificeMessage.Text = M2String.To("TXT_UI_REFINE_SACRIFICE_MESSAGE");
		txtRefineMessage.Text = M2String.To("TXT_UI_REFINE_INFO_MESSAGE");

		btnSacrificeSelect.SetValueChangedDelegate(EventSacrificeButton);
		btnStart.SetValueChangedDelegate(EventStart);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
		this.gameObject.transform.localPosition = new Vector3(0f, 0f, 100f);
		
		wndTarget.Hide(UIWindowDeckTarget.eType.REFINE);
		wndTarget._EventTabButton -= EventTabTargetButton;
		wndTarget._EventTabSlot -= EventTabTargetSlot;

		// The selection lives in static fields, so it is cleared whenever the panel closes.
		WebCardData._RefineTarget = null;
		WebCardData._RefineSacrifice = null;
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = Vector3.zero;

		wndTarget.Show(UIWindowDeckTarget.eType.REFINE);
		// Handlers are added on every Show and removed again in Hide.
		wndTarget._EventTabButton += EventTabTargetButton;
		wndTarget._EventTabSlot += EventTabTargetSlot;
		HideDir();
		Reset();
	}

	void Reset()
	{
		WebCardData._RefineTarget = null;
		WebCardData._RefineSacrifice = null;

		UpdateSacrificeSlot();
		UpdateTargetSlot();

	}

	void OnEnable()
	{
		// Coin changes recolor the refine price while the panel is enabled.
		M2Web_User._EventChangedCoin += EventCoinChanged;
		UICardList._EventButtonSelect += EventCardListButtonSelect;
		M2Web_Card.WebClassUpCard._EventSuccess += WebClassUpCardSuccess;
	}

	void OnDisable()
	{
		M2Web_User._EventChangedCoin -= EventCoinChanged;
		UICardList._EventButtonSelect -= EventCardListButtonSelect;
		M2Web_Card.WebClassUpCard._EventSuccess -= WebClassUpCardSuccess;
	}

	/// <summary>
	/// Uses the normal coin color when coins cover the target's m_RevolutionCost and crCoinD
	/// otherwise. With no target it does nothing.
	/// </summary>
	private void EventCoinChanged(long c)
	{
		WebCardData target = WebCardData._RefineTarget;
		if (target == null)
		{
			return;
		}
		CardTableRow rowM = TableManager._CARD.GetRow(target._TableIndex);
		txtRefinePrice.SetColor(M2Web_User._Coin >= rowM.m_RevolutionCost ? DEFINE.crCoin : DEFINE.crCoinD);
	}

	private void EventTabTargetButton()
	{
		UICardList.Show(UICardList.eState.SHOW_REFINE_TARGET, WebCardData._RefineTarget);
	}

	private void EventTabTargetSlot(UICardSlot slot)
	{
		UICardList.Show(UICardList.eState.SHOW_REFINE_TARGET, WebCardData._RefineTarget);
	}

	private void EventSacrificeButton(IUIObject obj)
	{
		// The list is opened with _RefineSacrifice, where the choice that comes back is also
		// stored.
		UICardList.Show(UICardList.eState.SHOW_REFINE_SACRIFICE, WebCardData._RefineSacrifice);

		// Refreshes from the value held now; the new choice arrives later through
		// EventCardListButtonSelect.
		UpdateSacrificeSlot();
	}

	private void EventRefineSacrificeSlot(UICardSlot slot)
	{
		UICardList.Show(UICardList.eState.SHOW_REFINE_SACRIFICE, WebCardData._RefineSacrifice);

		UpdateSacrificeSlot();
	}

	private void EventCardListButtonSelect(UICardList.CResData data)
	{
		if (data.isOK == true)
		{
			switch (data.lastState)
			{
				case UICardList.eState.SHOW_REFINE_TARGET:

					WebCardData._RefineTarget = data.Data;
					UpdateTargetSlot();

					// Picking a new target clears the sacrifice, which must then be chosen again.
					WebCardData._RefineSacrifice = null;
					UpdateSacrificeSlot();

					break;

				case UICardList.eState.SHOW_REFINE_SACRIFICE:
					WebCardData._RefineSacrifice = data.Data;
					UpdateSacrificeSlot();
					break;
			}
		}

		UICardList.Hide();
	}

	/// <summary>
	/// Checks run in order: target, sacrifice, target row, coins against m_RevolutionCost, and a
	/// table row at m_NextID. A missing target or sacrifice also opens the matching list, while a
	/// missing row just returns.
	/// </summary>
	private void EventStart(IUIObject obj)
	{
		
		if (WebCardData._RefineTarget == null)
		{
			EventTabTargetButton();
			UIMessageBox.ShowMessageBox("MSG_REFINE_ERROR_TARGET_EMPTY");
			return;
		}

		if (WebCardData._RefineSacrifice == null)
		{
			EventSacrificeButton(null);
			UIMessageBox.ShowMessageBox("MSG_REFINE_ERROR_SACRIFICE_EMPTY");
			return;
		}

		CardTableRow	rowT = TableManager._CARD.GetRow(WebCardData._RefineTarget._TableIndex);
		if (rowT == null)
		{
			return;
		}

		if (M2Web_User._Coin < rowT.m_RevolutionCost)
		{
			UIMessageBox.ShowMessageBox("MSG_NOT_ENOUGH_GOLD");
			return;
		}

		CardTableRow rowTN = TableManager._CARD.GetRow(rowT.m_NextID);
		if (rowTN == null)
		{
			return;
		}

		M2Sound.Play("Fx_UI18_RefineST");
		M2Web.SendData(new M2Web_Card.WebClassUpCard(WebCardData._RefineTarget, WebCardData._RefineSacrifice), true);
		M2SDK.Tracking("card_reborn", string.Empty, false);
	}

	/// <summary>
	/// If the target's row is missing, the price text keeps its previous value. The target window
	/// slot is set either way, including to null.
	/// </summary>
	public void UpdateTargetSlot()
	{
		WebCardData target = WebCardData._RefineTarget;
		if (target == null)
		{
			txtRefinePrice.Text = "0";
			txtRefinePrice.SetColor(DEFINE.crCoin);
		}
		else
		{
			CardTableRow rowM = TableManager._CARD.GetRow(target._TableIndex);
			if (rowM != null)
			{
				txtRefinePrice.Text = rowM.m_RevolutionCost.ToString("N0");
				txtRefinePrice.SetColor(M2Web_User._Coin >= rowM.m_RevolutionCost ? DEFINE.crCoin : DEFINE.crCoinD);
			}
		}
		wndTarget.SetTargetSlot(target);
	}

	/// <summary>
	/// The selection is cleared before the direction starts, and the result's previous and
	/// sacrifice indices are passed to the direction.
	/// </summary>
	private void WebClassUpCardSuccess(M2Web_Card.WebClassUpCard.CResult info)
	{
		WebCardData._RefineTarget = null;
		WebCardData._RefineSacrifice = null;
		ShowDir((int)info._PrevIndex, (int)info._SacrIndex, info._Result);
		UpdateSacrificeSlot();
		UpdateTargetSlot();
	}

	public void UpdateSacrificeSlot()
	{
		WebCardData sacrifice = WebCardData._RefineSacrifice;
		if (sacrifice == null)
		{
			btnSacrificeSelect.Hide(false);
			txtSacrificeSelectButton.Hide(false);
			slotSacrifice.ShowEmpty();
		}
		else
		{
			btnSacrificeSelect.Hide(true);
			txtSacrificeSelectButton.Hide(true);
			slotSacrifice.Show(sacrifice);
		}
	}
	void ShowDir(int prev, int sacr, WebCardData result)
	{
		if (Application.isLoadingLevel == true)
		{
			return;
		}

		if (null == m_direction_Refine)
		{
			StartCoroutine(LoadDir());
		}
		
		StartCoroutine(StartDir(prev, sacr, result));
	}

	IEnumerator LoadDir()
	{
		// Loads the scene at build index 15 additively, then looks up its DirectionCardRefine;
		// StartDir polls until this is set.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(15);
		yield return async;
		
		m_direction_Refine = FindObjectOfType(typeof(DirectionCardRefine)) as DirectionCardRefine;
	}

	IEnumerator StartDir(int prev, int sacr, WebCardData result)
	{
		// 다이렉션을 다 불러올 때까지 대기
		while (null == m_direction_Refine)
		{
			yield return null;
		}
		
		m_direction_Refine.Show(prev, sacr, result);

		yield return null;
	}

	void HideDir()
	{
		if (null != m_direction_Refine)
		{
			m_direction_Refine.Hide();
		}
	}
}
