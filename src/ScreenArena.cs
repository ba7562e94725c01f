/*
 * Lobby screen for entering the arena. OnAwake wires the buttons and fills fixed texts, and
 * OnBringIn reapplies the stored wave-skip type. Join compares the player's BP with
 * M2Web_Arena._WaveSkip0_BP before opening the friend picker. The chosen friend, or none, goes
 * into a WebStartArena request carrying m_SkipType. The scene switches to the arena only when that
 * request's success event fires while this component is enabled.
 */
using UnityEngine;

//
//
// Class
//   ScreenArena
//
// Desc
//   아레나 입장 하는 로비 Screen
//

public class ScreenArena : UIScreen
{
	public	UIButton			btnReturn;
	public	UIQuickButtons		QuickButtons;
	public	UICardList			cardlist;
	public	UIDynamicText		txtJoin;
	public	UIDynamicText		txtTitle;
	public	UIDynamicText		txtComment;
	public	SpriteText			txtBattleCost;
	public	UIButton			btnNormalJoin;
	public	UIButton			btnShowRanking;
	public	UIButton			btnHelp;
	public	UIPopupRanking		popupRanking;

	/// <summary>
	/// Wave-skip choice sent with every start request. It holds the enum's zero value until
	/// EventTabType assigns it, and OnBringIn reapplies it each time the screen appears.
	/// </summary>
	M2Web_Arena.eWaveSkip		m_SkipType;


	//----------------------------------------------------------------------------
	//	
	//	Name
	//	
	//----
	public	static	string		_Name
	{
		get
		{
			return typeof(ScreenArena).ToString();
		}
	}
	public	override	string	ScreenName()		{	return _Name;	}


	//----------------------------------------------------------------------------
	//	
	//	Event Function
	//	
	//----
	protected	override void	OnBringIn()
	{
		QuickButtons.BringIn();
		popupRanking.Hide();

		// EventTabType rewrites the cost label from M2Web_Arena._WaveSkip0_BP, replacing whatever
		// value the label held before, such as the arena stage row 1 cost that OnAwake writes.
		EventTabType(m_SkipType);
	}
	protected	override void	OnDismiss()
	{
		QuickButtons.Dissmiss();
	}
	protected	override void	OnAwake()
	{
		btnReturn.SetValueChangedDelegate( EventReturn );
		btnHelp.SetValueChangedDelegate( EventHelp );
		btnNormalJoin.SetValueChangedDelegate( EventTabJoinNormal );
		btnShowRanking.SetValueChangedDelegate( EventTabShowRanking );

		btnShowRanking.Text			= M2String.To( "TXT_UI_SHOW_RANKING" );
		txtJoin.Text				= M2String.To( "TXT_UI_BATTLE_JOIN" );
		txtTitle.Text				= M2String.To( "TXT_UI_ARENA_TITLE" );

		ArenaStageTableRow tb			= TableManager._ARENA_STAGE.GetRow( 1 );
		// N0 adds group separators and drops decimals, so a cost of 1500 shows as 1,500 under an
		// English culture.
		txtBattleCost.Text				= tb.m_Bpcost.ToString( "N0" );

		txtComment.Text				= M2String.To( "TXT_UI_ARENA_COMMENT" );

		GameObjectPool.instance.HideAll();
	}

	void OnEnable()
	{
			M2Web_Arena.WebStartArena._EventSuccess	+=	WebStartArenaSuccess;
	}
	void OnDisable()
	{
			M2Web_Arena.WebStartArena._EventSuccess	-=	WebStartArenaSuccess;
	}

	void EventTabJoinType( IUIObject obj )
	{
		EventTabType( (M2Web_Arena.eWaveSkip)(int)((IEZDragDrop)(obj)).Data );
	}
	void EventTabType( M2Web_Arena.eWaveSkip type )
	{
		m_SkipType					=	type;
		txtBattleCost.Text			=	M2Web_Arena._WaveSkip0_BP.ToString();
	}

	void EventReturn( IUIObject obj )
	{
		ScreenManager.ScreenBringIn( ScreenTown._Name );
	}

	void EventHelp( IUIObject obj )
	{
		UIMessageBox.ShowMessageBox( "MSG_HELP_ARENA" );
	}
	void EventTabJoinNormal( IUIObject obj )
	{
		JoinStart();
	}

	void EventTabShowRanking( IUIObject obj )
	{
		popupRanking.Show();
	}

	void JoinStart()
	{
		// Example: with 30 BP and a cost of 50, the player is offered a BP potion instead of the
		// friend list. Equal amounts pass the check.
		if( M2Web_User._BP < M2Web_Arena._WaveSkip0_BP )
		{
			//	BP 부족시
			UIMessagePopup.ShowMessageBox( M2String.To( "POPUP_TITLE_BP_EMPTY" ), M2String.To( "POPUP_MESSAGE_BP_EMPTY" ), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupBP );
			return;
		}

		UIPopupFriendList.instance.Show( UIPopupFriendList.eType.ARENA, EventStart );
	}

	void EventMessagePopupBP( bool tf )
	{
		if( tf )
		{
			UIPopupUsePotion.instance.Show( M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1 );
		}
	}

	void WebStartArenaSuccess()
	{
		SceneManager.ChangeScene( SCENE.eScene.ARENA );
	}

	void EventStart( UIArenaFriendListItem item )
	{
		// A missing item and an item with no data both fall back to member 0 and hero card 0,
		// which sends the request without a friend.
		if( null == item || item._Data == null )
		{
			//	친구지정 없이 넘어온경우 (일반 입장)
			M2Web.SendData( new M2Web_Arena.WebStartArena( 0, 0, m_SkipType ), true );
			return;
		}
		M2Web.SendData( new M2Web_Arena.WebStartArena( item._Data._MemberNo, item._Data._HeroCard, m_SkipType ), true );
	}
}
