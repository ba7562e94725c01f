/*
 * Drives the target-card panel shared by the enchant, arousal and refine screens. Show stores the
 * mode, sets its localized title and button text, and resets the slot to empty. SetTargetSlot then
 * fills or empties the card slot, and UpdateTargetSlotExp redraws the experience bars for the card
 * it holds. The mode kept in m_eType is read later by the help button, SetEnchantText and
 * SetTargetSlot, so Show must run before them. Taps on the select button and the card slot are
 * forwarded to the public _EventTabButton and _EventTabSlot delegates, which the owning screen
 * assigns.
 */
using UnityEngine;
using System;

public class UIWindowDeckTarget : MonoBehaviour
{
	public UIButton		btnTarget;
	public UICardSlot	slotTarget;
	public UIProgressBar progExp;
	public UIProgressBar progNextExp;
	public UIButton		imgInfo;
	public UIDynamicText	txtTitle;
	public UIDynamicText	txtCurrExp;
	public UIDynamicText	txtEnoughExp;
	public UIDynamicText	txtMaxEnchant;
	public UIDynamicText	txtTargetButton;
	public UIButton		btnHelp;

	public System.Action	_EventTabButton;
	public System.Action<UICardSlot>	_EventTabSlot;

	/// <summary>
	/// Reads straight through to the slot, so it reflects whichever card slotTarget currently
	/// holds.
	/// </summary>
	public WebCardData	_CardData{ get{ return slotTarget._CD; } }

	// Use this for initialization
	void Start()
	{
		transform.localPosition = Vector3.zero;
		btnTarget.SetValueChangedDelegate(EventTabButton);
		btnHelp.SetValueChangedDelegate(EventTabHelp);
		slotTarget.Init(0, new Vector2(200.0f, 280.0f), true);
		
		// 강화 대상에서는 상세정보창 비활성화
		slotTarget._UseViewer = false;
		slotTarget._EventTab = EventTabSlot;
	}

	void EventTabButton(IUIObject obj)
	{
		// With no listener assigned, the tap is ignored.
		if(_EventTabButton != null)
			_EventTabButton();
	}

	void EventTabHelp(IUIObject obj)
	{
		// A mode with no case here shows no help message.
		switch( m_eType )
		{
		case eType.ENCHANT:		UIMessageBox.ShowMessageBox("MSG_HELP_CARD_ENCHANT");	break;
		case eType.AROUSAL:		UIMessageBox.ShowMessageBox("MSG_HELP_CARD_AROUSAL");	break;
		case eType.REFINE:		UIMessageBox.ShowMessageBox("MSG_HELP_CARD_REFINE");		break;
		}
	}

	void EventTabSlot(UICardSlot slot)
	{
		if(_EventTabSlot != null)
			_EventTabSlot(slot);
	}

	public enum eType
	{
		ENCHANT,
		AROUSAL,
		REFINE,
	}
	protected eType m_eType;

	public void Show(eType t)
	{
		gameObject.SetActive(true);
		m_eType = t;
		switch( m_eType )
		{
		case eType.ENCHANT:
			txtTitle.Text = M2String.To("TXT_UI_ENCHANT_TARGET_TITLE");
			txtTargetButton.Text = M2String.To("TXT_UI_ENCHANT_TARGET_SELECT");
			break;
		case eType.AROUSAL:
			txtTitle.Text = M2String.To("TXT_UI_AROUSAL_TARGET_TITLE");
			txtTargetButton.Text = M2String.To("TXT_UI_AROUSAL_TARGET_SELECT");
			break;
		case eType.REFINE:
			txtTitle.Text = M2String.To("TXT_UI_REFINE_TARGET_TITLE");
			txtTargetButton.Text = M2String.To("TXT_UI_REFINE_TARGET_SELECT");
			break;
		}
		// Called with no card, so every Show starts from the empty-slot state; the caller passes a
		// card later through SetTargetSlot(data).
		SetTargetSlot();
	}

	public void Hide(eType t)
	{
		// Hides only when the caller's mode matches the last Show, so a screen closing under one
		// mode leaves the panel alone if another mode has reopened it.
		if(m_eType != t)
			return;
		gameObject.SetActive(false);
	}

	public void UpdateTargetSlotExp(int plus_exp)
	{
		// No card and an unknown table index both clear the bars and the experience text the same
		// way.
		if(slotTarget._CD == null)
		{
			progExp.Value = 0.0f;
			progExp.Text = string.Empty;
			progNextExp.Value = 0.0f;

			SetEnchantText(0, 0);
			return;
		}

		CardTableRow row = TableManager._CARD.GetRow(slotTarget._CD._TableIndex);
		if(row == null)
		{
			progExp.Value = 0.0f;
			progExp.Text = string.Empty;
			progNextExp.Value = 0.0f;

			SetEnchantText(0, 0);
			return;
		}

		// At the enchant cap the bar is drawn full and labelled MAX, with no preview and zeroed
		// text.
		if(row.m_Enchant == row.m_MaxEnchant)
		{
			progExp.Value = 1.0f;
			progExp.Text = "MAX";
			progNextExp.Value = 0.0f;

			SetEnchantText(0, 0);
		}
		else
		{
			// The * 1.0f forces float division; integer division would give 0. Example: _Exp 30,
			// m_EnchantExp 120, plus_exp 60 gives progExp 0.25 and progNextExp 0.75.
			progExp.Value = slotTarget._CD._Exp * 1.0f / row.m_EnchantExp;
			progExp.Text = string.Empty;
			progNextExp.Value = (slotTarget._CD._Exp + plus_exp) * 1.0f / row.m_EnchantExp;

			// The first value shown is the row's total requirement, and the second is what is
			// still missing. In the example above, these are 120 and 90.
			SetEnchantText(row.m_EnchantExp, (int)(row.m_EnchantExp-slotTarget._CD._Exp));
		}
	}

	void SetEnchantText(int curr, int enough)
	{
		// Only enchant mode shows experience numbers; the other modes blank both labels.
		if(m_eType == eType.ENCHANT)
		{
			txtCurrExp.Text = M2String.To("TXT_UI_CURRENT_EXP") + "      " + curr;
			txtEnoughExp.Text = M2String.To("TXT_UI_ENOUGH_EXP") + "      " + enough;
		}
		else
		{
			txtCurrExp.Text = string.Empty;
			txtEnoughExp.Text = string.Empty;
		}
	}

	public void SetTargetSlot(WebCardData data=null)
	{
		// The do/while(false) block lets each break fall through to the empty-slot code below. The
		// return after a successful fill skips that code.
		do
		{
			if(data == null)
				break;
			CardTableRow row = TableManager._CARD.GetRow(data._TableIndex);
			if(row == null)
				break;

			slotTarget.Show(data);
			btnTarget.Hide(true);
			txtTargetButton.Text = string.Empty;

			switch( m_eType )
			{
			case eType.ENCHANT:
				imgInfo.Hide(false);
				txtMaxEnchant.Text = M2String.To("TXT_UI_ENCHANT_MAX") + " : LV" + row.m_MaxEnchant;
				break;
			case eType.AROUSAL:
				imgInfo.Hide(false);
				string str = M2String.To("TXT_UI_DECK_AROUSAL_COUNT");
				// Replaces [#D] with the remaining arousal count; for example, m_MaxLimit 5 and
				// m_Limit 2 insert "3".
				txtMaxEnchant.Text = str.Replace("[#D]", (row.m_MaxLimit-row.m_Limit).ToString());
				break;
			case eType.REFINE:
				imgInfo.Hide(true);
				txtMaxEnchant.Text = string.Empty;
				break;
			}

			// A plus_exp of 0 makes the preview bar match the current bar.
			UpdateTargetSlotExp(0);

			return;
		}while(false);

		// Reached when data is null or its table row is missing.
		slotTarget.ShowEmpty();
		btnTarget.Hide(false);
		imgInfo.Hide(true);
		txtMaxEnchant.Text = string.Empty;
		UpdateTargetSlotExp(0);
	}
}
