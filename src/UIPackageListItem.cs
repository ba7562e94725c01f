/*
 * Row for a purchasable package. SetData finds the billing row whose name matches the package and
 * shows that row's name, comment, price and icon. It then sets the buy button from the purchase
 * limit. A tap passes the stored package to _EventTabBuy.
 */
using UnityEngine;
using System;

public class UIPackageListItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton 		btnBuy;
	public UIDynamicText 	txtName;
	public UIDynamicText 	txtComment;
	public UIDynamicText 	txtPrice;
	public UIDynamicText	btnBuy_text;
	public GameObject 		prefabGiftIcon;

	public Action<M2Web_Order.WebPackageItem>	_EventTabBuy = null;

	M2Web_Order.WebPackageItem m_PackageItem;

	public override void Start()
	{
		btnBuy.SetValueChangedDelegate( EventTabBuy );

		base.Start();
	}

	void EventTabBuy( IUIObject obj )
	{
		if( _EventTabBuy != null )	_EventTabBuy( m_PackageItem );
	}

	/// <summary>
	/// This overload takes no data and only rescans children.
	/// </summary>
	public void SetData()
	{
		this.ScanChildren();
	}

	public void SetData( M2Web_Order.WebPackageItem data )
	{
		m_PackageItem = data;
	
		// Linear scan over all billing rows: the first match is used and stops the loop. Without a
		// match, name, comment, price and icon stay unset.
		foreach( var i in TableManager._BILLING.m_Data )
		{
			if( i.Value.m_BillingName == data._BillingName )
			{
				txtName.Text	= M2String.To( i.Value.m_ItemName );
				txtComment.Text	= M2String.To( i.Value.m_ItemComment );
				txtPrice.Text	= i.Value.m_Price.ToString( "N0" );
				
				//Gift Icon 설정
				GameObject go = Instantiate( prefabGiftIcon ) as GameObject;
				go.transform.parent = transform;
				go.transform.localPosition	= new Vector3( -195, 0, -1 );
				go.transform.localRotation	= Quaternion.identity;

				UIStateToggleBtn iconSpr	= go.GetComponent<UIStateToggleBtn>();
				iconSpr.SetToggleState( i.Value.m_ItemIcon );
				
				break;
			}
		}

		// Sold out only when the count equals the limit exactly.
		if(data._BuyLimit == data._BuyCount)
		{
			btnBuy_text.Text = M2String.To( "TXT_UI_SOLD_OUT" );
			btnBuy.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		}
		else
		{
			// Otherwise the button shows remaining over limit; limit 3 with 1 bought gives
			// TXT_UI_BUY followed by "(2/3)".
			btnBuy_text.Text = M2String.To( "TXT_UI_BUY" ) + "(" + ( data._BuyLimit - data._BuyCount ) + "/" + data._BuyLimit + ")";
			btnBuy.SetControlState( UIButton.CONTROL_STATE.NORMAL );
		}
	}

}
