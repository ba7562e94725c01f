/*
 * Reward row for a medal count. It shows the required medals, and when the item has a present row,
 * an 88x88 gift icon with count and the item's name.
 */
using UnityEngine;

public class UIMedalRewardItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public GameObject 		prefabGiftIcon;
	public UIDynamicText	txtRequireCount;
	public UIDynamicText	txtName;

	public override void Start()
	{
		base.Start();
	}

	public void SetData( M2Web_Medal.WebGetMedalRewardList.CResult data )
	{
		// 1500 required medals show as "x1,500".
		txtRequireCount.Text = "x" + data._RequireMedal.ToString( "N0" );
		
		PresentTableRow table = TableManager._PRESENT.GetRow( data._ItemIndex );
		// The required count stays visible even when the item has no present row.
		if( table == null )	return;
		
		//icon 설정
		GameObject go = Instantiate( prefabGiftIcon ) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition	= new Vector3( -80,-5,-10 );
		go.transform.localRotation	= Quaternion.identity;

		UIStateToggleBtn iconSpr	= go.GetComponent<UIStateToggleBtn>();
		iconSpr.SetToggleState( table.m_Icon );
		iconSpr.Text				= "x" + data._ItemCount;
		iconSpr.SetSize( 88, 88 );

		txtName.Text = M2String.ToName( table );
		
		this.ScanChildren();
	}
}
