/*
 * Gift list row. SetData stores the data and looks up its present table row. If the row exists, it
 * spawns an icon showing the table icon and the amount, and sets the name and reason texts. The
 * Get button passes this item to _EventTab.
 */
using UnityEngine;

public class UIGiftListItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton			btnBG;
	public UIButton			btnGet;
	public GameObject 		prefabGiftIcon;
	public UIDynamicText 	txtGetButton;
	public UIDynamicText 	txtName;
	public UIDynamicText 	txtComment;

	public WebPresentData _Data { get; protected set; }

	public System.Action<UIGiftListItem> _EventTab;

	public override void Start()
	{
		btnGet.SetValueChangedDelegate( EventTab );
		txtGetButton.Text = M2String.To("TXT_UI_GET");

		base.Start();
	}

	public void SetData( WebPresentData data )
	{
		_Data = data;
		
		PresentTableRow table = TableManager._PRESENT.GetRow( data._TableIndex );
		// _Data is already stored at this point, so a missing table row leaves the item holding
		// data but without an icon or texts.
		if( table == null )	return;
		
		//icon 설정
		GameObject go = Instantiate( prefabGiftIcon ) as GameObject;
		go.transform.parent = btnBG.transform;
		go.transform.localPosition	= new Vector3( -195,0,-1 );
		go.transform.localRotation	= Quaternion.identity;

		UIStateToggleBtn iconSpr	= go.GetComponent<UIStateToggleBtn>();
		iconSpr.SetToggleState( table.m_Icon );
		// An amount of 5 shows as "x5".
		iconSpr.Text				= "x" + data._Amount;
		
		//icon 옆 텍스트 설정
		txtName.Text = M2String.ToName( table );
		txtComment.Text = data._PresentReason;

		this.ScanChildren();
	}
	
	void EventTab(IUIObject obj)
	{
		if( _EventTab != null ) _EventTab( this );
	}
}
