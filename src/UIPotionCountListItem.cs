/*
 * Shows a list row for one potion type with its icon, name, description and count. The row reports
 * the stored type through _EventTabBuy when its buy button is pressed.
 */
using UnityEngine;
using System;


public class UIPotionCountListItem : UIListItemContainer
{
	public enum eIconState
	{
		POTION_DISABLE,
		POTION_HP,
		POTION_SOUL,
		POTION_CT,
		POTION_BP_DIS,
		POTION_BP,
	}

	public UIButton btnBuy;
	public UIStateToggleBtn imgIcon;
	public UIDynamicText btnBuy_text;
	public UIDynamicText txtName;
	public UIDynamicText txtComment;
	public UIDynamicText txtCount;

	public Action<M2Web_Item.eItemType> _EventTabBuy;
	//------------------------------------------------------------------------------
	protected M2Web_Item.eItemType m_eType;
	M2Web_Item.eItemType m_ItemType;
	//------------------------------------------------------------------------------
	public override void Start()
	{
		// The button label is set once at start; SetData never changes it.
		btnBuy.SetValueChangedDelegate(EventTabBuy);
		btnBuy_text.Text = M2String.To("TXT_UI_BUY");
		base.Start();
	}

	private void EventTabBuy(IUIObject obj)
	{
		// Passes the type stored by the most recent SetData call.
		if (_EventTabBuy != null) _EventTabBuy(m_eType);
	}

	public void SetData(M2Web_Item.eItemType t, int cnt)
	{
		m_eType = t;
		// A count of zero selects toggle states 1 or 5 and any other count selects states 2 to 4
		// or 6. Types not listed in either switch leave the icon unchanged.
		if (cnt == 0)
		{
			switch (t)
			{
			case M2Web_Item.eItemType.POTION_HP:
			case M2Web_Item.eItemType.POTION_SOUL:
			case M2Web_Item.eItemType.POTION_CT:
				imgIcon.SetToggleState("State 1");
				break;
			case M2Web_Item.eItemType.POTION_BP:
				imgIcon.SetToggleState("State 5");
				break;
			}
		}
		else
		{
			switch (t)
			{
			case M2Web_Item.eItemType.POTION_SOUL: imgIcon.SetToggleState("State 3"); break;
			case M2Web_Item.eItemType.POTION_HP: imgIcon.SetToggleState("State 2"); break;
			case M2Web_Item.eItemType.POTION_CT: imgIcon.SetToggleState("State 4"); break;
			case M2Web_Item.eItemType.POTION_BP: imgIcon.SetToggleState("State 6"); break;
			}
		}
		// The text keys are built from the enum's numeric value, so the localized names follow
		// that value's order.
		txtName.Text = M2String.To("TXT_UI_POTION_NAME_" + ((int)t).ToString());
		txtComment.Text = M2String.To("TXT_UI_POTION_COMMENT_" + ((int)t).ToString());
		// A count of 3 is shown as "X3".
		txtCount.Text = "X" + cnt.ToString();
		ScanChildren();
	}
}
