/*
 * Potion purchase row. SetData takes an item type and a billing index, reads the icon from the
 * present table and the count and price from the billing table, and builds localized text keys
 * from them. The buy button passes the stored billing row to _EventTabBuy.
 */
using UnityEngine;
using System;

public class UIPotionBuyListItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton 		btnBuy;
	public UIDynamicText 	txtName;
	public UIDynamicText 	txtComment;
	public UIDynamicText 	txtCount;
	public UIDynamicText 	txtPrice;
	public UIStateToggleBtn imgIcon;
	
	public UIDynamicText	btnBuy_text;

	public Action<BillingTableRow>	_EventTabBuy = null;
	
	protected		BillingTableRow	m_BillingTable = null;

	public override void Start()
	{
		btnBuy.SetValueChangedDelegate( EventTabBuy );
		btnBuy_text.Text = M2String.To( "TXT_UI_BUY" );

		base.Start();
	}

	void EventTabBuy( IUIObject obj )
	{
		if( _EventTabBuy != null )	_EventTabBuy( m_BillingTable );
	}

	public void SetData( M2Web_Item.eItemType t, DEFINE.eBillingIndex idx )
	{		
		PresentTableRow table		= TableManager._PRESENT.GetRow( (int)t );
			m_BillingTable	= TableManager._BILLING.GetRow( (int)idx );

		imgIcon.SetToggleState( table.m_Icon );

		// Keys are built from numbers: type 3 gives "TXT_UI_POTION_NAME_3".
		txtName.Text 		= M2String.To( "TXT_UI_POTION_NAME_" + (int)t );
		
		// The comment key adds the billing count, e.g. "TXT_UI_POTION_BUY_3_10". On iPhone it uses
		// the "TXT_UI_POTION_BUY_IOS_" prefix instead.
		if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
			txtComment.Text 	= M2String.To( "TXT_UI_POTION_BUY_IOS_" + (int)t + "_" + m_BillingTable.m_Count );
		}
		else {
			txtComment.Text 	= M2String.To( "TXT_UI_POTION_BUY_" + (int)t + "_" + m_BillingTable.m_Count );
		}

		// A billing count of 10 shows as "X10".
		txtCount.Text 		= "X" + m_BillingTable.m_Count;

		txtPrice.Text		= m_BillingTable.m_Price.ToString( "N0" );

		this.ScanChildren();
	}
}
