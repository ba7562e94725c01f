/*
 * Medal ranking row: SetData fills in name, rank, level and medal count, sets the highlight state
 * from the rank, and sets the hero icon from the card table.
 */
using UnityEngine;

public class UIMedalRankItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIDynamicText txtUserName;
	public UIDynamicText txtRanking;
	public UIDynamicText txtMedal;
	public UIDynamicText txtLevel;
	public UIStateToggleBtn imgHigh;

	private UIHeroIcon heroicon;

	public void SetData(M2Web_Medal.WebGetMedalRank.CResult data)
	{
		// Ranks 1 to 3 select the matching imgHigh state, so rank 2 gives state 2. Any other rank,
		// including 0 or a negative one, gives state 0; rank 7 gives 0.
		if ( data._Rank > 0 && data._Rank <= 3 ) {
			imgHigh.SetToggleState( data._Rank );
		}
		else {
			imgHigh.SetToggleState( 0 );
		}

		txtUserName.Text = data._NickName;
		txtRanking.Text = data._Rank.ToString();
		txtLevel.Text = data._Level.ToString();
		// A medal count of 12 shows as "x12".
		txtMedal.Text = "x" + data._Medal.ToString();

		SetHeroIcon( data._HeroIndex );

		this.ScanChildren();
	}


	private void SetHeroIcon( int heroid )
	{
		CardTableRow card		= TableManager._CARD.GetRow( heroid );

		if( card != null )
		{
			// The icon is created once at (-115,0,-1) and reused. An unknown hero id keeps
			// whatever icon was shown before.
			if( null == heroicon )
			{
				heroicon = UIHeroIcon.NewIcon();
				heroicon.transform.parent = transform;
				heroicon.transform.localPosition	= new Vector3( -115,0,-1 );
				heroicon.transform.localRotation	= Quaternion.identity;
			}

			heroicon.SetIcon( card.m_Icon, 2 );
		}
	}

}
