/*
 * Runs the card arousal screen. The player picks a target card and a sacrifice card through
 * UICardList, and both picks are kept in WebCardData's static _ArousalTarget and
 * _ArousalSacrifice. The target appears in wndTarget and the sacrifice in slotSacrifice, and the
 * price text is coloured by whether the user's coins cover the target's revolution cost.
 * EventStart validates both picks before sending a class-up request. On success, both picks are
 * cleared and a direction scene is loaded once, then shown with the result card.
 */
using UnityEngine;
using System.Collections;

public class UIDeckArousal : MonoBehaviour
{
	public	UIButton		btnStart;
	public	UIButton		btnSacrificeSelect;
	public	UICardSlot		slotSacrifice;
	
	public	UIDynamicText	txtArousalPrice;
	
	public	UIDynamicText	txtArousalSacrificeMessage;
	public	UIDynamicText	txtArousalMessage;
	public 	UIDynamicText	txtArousalButton;
	public 	UIDynamicText 	txtSelectButton;
	
	public	UIWindowDeckTarget	wndTarget;
	
	DirectionCardArousal	m_direction_Arousal;
	
	void Awake()
	{
		// Passes 200 by 280 to Init as the slot size. The viewer is turned off so that tapping
		// this slot opens the card list instead.
		slotSacrifice.Init(0, new Vector2(200f, 280f) );
		slotSacrifice._UseViewer	= false;
		slotSacrifice._EventTab		= EventArousalSacrificeSlot;
		
		HideDir();
	}
	
	public void Start()
	{
		btnSacrificeSelect.SetValueChangedDelegate(EventArousalSacrificeButton);
		btnStart.SetValueChangedDelegate(EventStart);
		
		txtSelectButton.Text = M2String.To("TXT_UI_AROUSAL_SACRIFICE_SELECT");
		txtArousalButton.Text = M2String.To("TXT_UI_AROUSAL_START");
		txtArousalSacrificeMessage.Text = M2String.To("TXT_UI_AROUSAL_SACRIFICE_MESSAGE");
		txtArousalMessage.Text = M2String.To("TXT_UI_AROUSAL_INFO_MESSAGE");
	}
	
	
	public void Hide()
	{
		gameObject.SetActive(false);
		this.gameObject.transform.localPosition = new Vector3(0f, 0f, 100f);
		wndTarget.Hide(UIWindowDeckTarget.eType.AROUSAL);
	}
	
	public	void Show()
	{
		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = Vector3.zero;
		
		wndTarget.Show(UIWindowDeckTarget.eType.AROUSAL);
		// These handlers are assigned rather than added, so each Show replaces the earlier ones.
		wndTarget._EventTabButton = EventTabTargetButton;
		wndTarget._EventTabSlot = EventTabTargetSlot;
		
		HideDir();
		// Reset clears both static picks, so reopening the screen always starts with empty slots.
		Reset();
	}
	
	void	OnEnable()
	{
		M2Web_User._EventChangedCoin += EventCoinChanged;
		UICardList._EventButtonSelect += EventCardListButtonSelect;
		M2Web_Card.WebClassUpCard._EventSuccess += WebClassUpCardSuccess;
	}

	void	OnDisable()
	{
		M2Web_User._EventChangedCoin		-= EventCoinChanged;
		UICardList._EventButtonSelect		-= EventCardListButtonSelect;
		M2Web_Card.WebClassUpCard._EventSuccess -= WebClassUpCardSuccess;	
	}
	
	void	EventCoinChanged(long c)
	{
		// Recolours the price only while a target is chosen; the price text itself is left
		// unchanged.
		WebCardData	_data	= WebCardData._ArousalTarget;
		if(null==_data)
			return;
		CardTableRow	tbRow	= TableManager._CARD.GetRow(_data._TableIndex);
		
		txtArousalPrice.SetColor( (M2Web_User._Coin>=tbRow.m_RevolutionCost) ? DEFINE.crCoin : DEFINE.crCoinD);
	}

	void Reset()
	{
		WebCardData._ArousalTarget = null;
		WebCardData._ArousalSacrifice = null;
		UpdateSacrificeSlot();
		UpdateArousalSlot();
	}
	
	void EventTabTargetButton()
	{
		// Passes the current target in a one-element array, which holds null when nothing has been
		// chosen yet.
		UICardList.Show(UICardList.eState.SHOW_AROUSAL_TARGET, new WebCardData[] { WebCardData._ArousalTarget });
	}

	void	EventTabTargetSlot(UICardSlot slot)
	{
		UICardList.Show(UICardList.eState.SHOW_AROUSAL_TARGET, new WebCardData[] { WebCardData._ArousalTarget });
	}

	void EventArousalSacrificeButton(IUIObject obj)
	{
		UICardList.Show(UICardList.eState.SHOW_AROUSAL_SACRIFICE, new WebCardData[] { WebCardData._ArousalSacrifice });
		UpdateSacrificeSlot();
	}

	void	EventArousalSacrificeSlot(UICardSlot slot)
	{
		UICardList.Show(UICardList.eState.SHOW_AROUSAL_SACRIFICE, new WebCardData[] { WebCardData._ArousalSacrifice });
		UpdateSacrificeSlot();
	}

	/// <summary>
	/// UICardList hides whether or not the result is OK. Choosing a new target also clears the
	/// sacrifice, so the sacrifice must be picked again for the new target.
	/// </summary>
	void EventCardListButtonSelect(UICardList.CResData data)
	{
		if(data.isOK)
		{
			switch(data.lastState)
			{
				case UICardList.eState.SHOW_AROUSAL_TARGET:
					WebCardData._ArousalTarget = data.Data;
					UpdateArousalSlot();
					
					WebCardData._ArousalSacrifice = null;
					UpdateSacrificeSlot();
					
					break;
				case UICardList.eState.SHOW_AROUSAL_SACRIFICE:
					WebCardData._ArousalSacrifice = data.Data;
					UpdateSacrificeSlot();break;
			}
		}

        UICardList.Hide();
	}

	void EventStart(IUIObject obj)
	{
		// Checks run in this order: target chosen, sacrifice chosen, the two differ by _Number,
		// target below its limit cap, target at max enchant, enough coins, and a row exists for
		// the next card. Only the empty-pick and coin checks show a message; the other checks
		// return silently.
		if(null == WebCardData._ArousalTarget)
		{
			EventTabTargetButton();
			UIMessageBox.ShowMessageBox("MSG_AROUSAL_ERROR_TARGET_EMPTY");
			return ;
		}
		
		if(null == WebCardData._ArousalSacrifice)
		{
			EventArousalSacrificeButton(null);
			UIMessageBox.ShowMessageBox("MSG_AROUSAL_ERROR_SACRIFICE_EMPTY");
			return ;
		}
		
		if(WebCardData._ArousalTarget._Number == WebCardData._ArousalSacrifice._Number)
			return ;
		
		
		CardTableRow	tbTarget	= TableManager._CARD.GetRow(WebCardData._ArousalTarget._TableIndex);

		// For example, m_Limit 3 with m_MaxLimit 3 stops here, while m_Limit 2 with m_MaxLimit 3
		// goes on.
		if(tbTarget.m_MaxLimit <= tbTarget.m_Limit)
		{
			return ;
		}
		
		if(tbTarget.m_Enchant != tbTarget.m_MaxEnchant )
		{
			return ;
		}
		
		
		if(M2Web_User._Coin <tbTarget.m_RevolutionCost)
		{
			UIMessageBox.ShowMessageBox("MSG_NOT_ENOUGH_GOLD");
			return ;
		}
		
		CardTableRow	tbResult	= TableManager._CARD.GetRow(tbTarget.m_NextID);
		if(null == tbResult)
		{
			return ;
		}
		
		M2Sound.Play("Fx_UI17_ArousalST");
		// The request carries both cards. Its result arrives through WebClassUpCardSuccess, which
		// is subscribed in OnEnable.
		M2Web.SendData(new M2Web_Card.WebClassUpCard(WebCardData._ArousalTarget, WebCardData._ArousalSacrifice), true);
		
		M2SDK.Tracking("card_awaken", string.Empty, false);
	}
	
	public void UpdateArousalSlot()
	{
		WebCardData data = WebCardData._ArousalTarget;

		if(null == data)
		{
			wndTarget.SetTargetSlot(null);
			// With no target, the price reads 0 in the normal coin colour.
			txtArousalPrice.Text = "0";
			txtArousalPrice.SetColor(DEFINE.crCoin);
		}
		else
		{
			wndTarget.SetTargetSlot(data);
			CardTableRow	tbTarget	= TableManager._CARD.GetRow(data._TableIndex);
			if(null!=tbTarget)
			{
				// "N0" formats with group separators and no decimals, so 12500 shows as 12,500
				// under an English culture.
				txtArousalPrice.Text = tbTarget.m_RevolutionCost.ToString("N0");
				txtArousalPrice.SetColor(	(M2Web_User._Coin>= tbTarget.m_RevolutionCost) ? DEFINE.crCoin : DEFINE.crCoinD	);
			}
		}
	}

	public void UpdateSacrificeSlot()
	{
		WebCardData data = WebCardData._ArousalSacrifice;

		// The select button and its label show only while no sacrifice is chosen; once one is
		// chosen, the filled slot takes their place.
		if(null == data)
		{
			btnSacrificeSelect.Hide(false);
			txtSelectButton.Hide(false);
			slotSacrifice.ShowEmpty();
		}
		else
		{
			btnSacrificeSelect.Hide(true);
			txtSelectButton.Hide(true);
			slotSacrifice.Show(data);
		}
	}
	
	private void WebClassUpCardSuccess(M2Web_Card.WebClassUpCard.CResult info)
	{
		// The picks are cleared before the direction plays, so empty slots are waiting behind it.
		WebCardData._ArousalTarget = null;
		WebCardData._ArousalSacrifice = null;

		ShowDir(info._Result);
		UpdateSacrificeSlot();
		UpdateArousalSlot();
	}
	
	void	ShowDir(WebCardData data)
	{
		if(Application.isLoadingLevel)
			return ;
		
		// The direction is loaded only when none is cached yet. StartDir starts at once and waits
		// for LoadDir to assign it.
		if(null == m_direction_Arousal)
		{
			StartCoroutine(LoadDir());
		}
		
		StartCoroutine(StartDir(data));
	}

	IEnumerator	LoadDir()
	{
		// The additive load keeps the current scene. Once the load completes, the
		// DirectionCardArousal is found by its type.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(14);
		yield return async;
		m_direction_Arousal = FindObjectOfType(typeof(DirectionCardArousal)) as DirectionCardArousal;
	}
	
	IEnumerator	StartDir(WebCardData data)
	{
		// Waits one frame per pass until m_direction_Arousal has been assigned.
		while(null == m_direction_Arousal)
			yield return null;
		
		m_direction_Arousal.Show(data);
		yield return null;
	}
	
	void	HideDir()
	{
		if(null != m_direction_Arousal)
			m_direction_Arousal.Hide();
	}
}
