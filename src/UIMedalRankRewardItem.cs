/*
 * Reward row for a rank range. It shows the range and, if the item index has a present row, an
 * 88x88 gift icon with its count and the item's name.
 */
using UnityEngine;

public class UIMedalRankRewardItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public GameObject 		prefabGiftIcon;
	public UIDynamicText	txtName;
	public UIDynamicText	txtRanking;
	public UIDynamicText	txtRankLow;

	public override void Start()
	{
		txtRanking.Text = M2String.To( "TXT_UI_SHOW_RANKING" );

		base.Start();
	}

	public void SetData( M2Web_Medal.WebGetRankRewardList.CResult data )
	{
		// A _RewardEnd of 0 leaves the range open. Start 1001 shows "1,001 ~ ", and end 2000 would
		// give "1,001 ~ 2,000". "N0" adds group separators for the current culture.
		if ( data._RewardEnd == 0 ) {
			txtRankLow.Text = data._RewardStart.ToString( "N0" ) + " ~ ";
		}
		else {
			txtRankLow.Text = data._RewardStart.ToString( "N0" ) + " ~ " + data._RewardEnd.ToString( "N0" );
		}
		
		PresentTableRow table = TableManager._PRESENT.GetRow( data._ItemIndex );
		// The range text is set before this check, so it still shows when the item has no present
		// row.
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
