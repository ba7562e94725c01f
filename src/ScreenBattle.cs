/*
 * Battle world-map screen. Each area button gets a 1-based group number and reports taps to
 * EventTabGroup, which highlights that map area and opens the stage list for the group. The play
 * level from M2Web_Battle drives the level label and the bonus text. Both are refreshed whenever
 * M2Web_Battle._EventPlayBattleChange fires while the component is enabled. Closing the stage list
 * sets the map area back to -1, the same value set on every bring-in.
 */
using System.Text;
using UnityEngine;

//
//
// Class
//		ScreenBattle
// 
// Desc 
//		Battle 화면
//

public class ScreenBattle : UIScreen 
{
	public	UIWorldmap					uiMap;
	public	UIQuickButtons				QuickButtons;

	public	UIBattleAreaButton[]		btnBattleArea;

	public	UIButton					btnReturn;
	public	UIButton					btnLevelChange;
	public	UIDynamicText				txtLevelButton;

	public	UIWindowBattleStageList		wndBattleStageList;
	public	UIWindowBattleLevelChange	wndBattleLevelChange;

	public	UIDynamicText				txtLevelBouns;



	//----------------------------------------------------------------------------
	//
	//	Name
	//
	//---- 
	public	static	string	_Name
	{
		get
		{
			return typeof(ScreenBattle).ToString();
		}
	}

	public	override	string	ScreenName()		{	return _Name;	}



	//----------------------------------------------------------------------------
	//
	//	Event Function
	//
	//----
	protected	override	void	OnAwake()
	{
		uiMap.Hide( true );

		for( int i = 0 ; i < btnBattleArea.Length ; i++ )
		{
			// Index i becomes group i+1, so the first button holds group 1. EventPlayBattleChange
			// repeats this call to refresh the buttons for a new level.
			btnBattleArea[ i ].SetData( i + 1 );
			btnBattleArea[ i ]._EventTab	=	EventTabGroup;
		}

		btnReturn.SetValueChangedDelegate( EventReturn );
		btnLevelChange.SetValueChangedDelegate( EventLevelChange );

		txtLevelButton.Text			=	M2String.To( "TXT_BATTLE_LEVEL" ) + " " + M2Web_Battle._PlayBattleLevel;
	}

	protected	override	void	OnBringIn()
	{
		QuickButtons.BringIn();

		uiMap.SetTitle( M2String.To( "TXT_WORLD_TITLE_2" )  );
		uiMap.Show();
		uiMap.SetArea( -1 );
		uiMap.SetColor(new Color(1f, 0.70f, 0.70f));

		for( int i = 0 ; i < btnBattleArea.Length ; i++ )
		{
			// The start values are staggered, so the buttons begin at 0.5, 0.7, 0.9 and so on in
			// array order.
			btnBattleArea[ i ].StartAnimation( 0.5f + (i*0.2f ) );

		}

		wndBattleStageList.Hide();
		wndBattleLevelChange.Hide();

		if( M2Web_Battle.WebWaveClear._IsGroupClear )
		{
			// The flag is cleared before the popup, so the group-clear message appears once per
			// clear rather than on every return to this screen.
			M2Web_Battle.WebWaveClear._IsGroupClear	=	false;
			UIMessagePopup.ShowMessageBox( string.Empty, M2String.To( "MSG_UI_BATTLE_GROUP_CLEAR" ), UIMessagePopup.eBoxType.OK, null );
		}

		UpdateLevelBonusText();

		CheckTutorial();
	}

	protected	override	void	OnDismiss()
	{
		QuickButtons.Dissmiss();

		uiMap.Hide( true );

		// The tutorial pointer is hidden only when _IsSafeShow reports that it can be used.
		if( UITutorialPoint._IsSafeShow )
		{
			UITutorialPoint.instance.Hide( true );
		}
	}



	void OnEnable()
	{
		M2Web_Battle._EventPlayBattleChange	+=	EventPlayBattleChange;
		UIWindowBattleStageList._EventClose	+= EventBattleStageListClose;
	}
	void OnDisable()
	{
		M2Web_Battle._EventPlayBattleChange	-=	EventPlayBattleChange;
		UIWindowBattleStageList._EventClose	-= EventBattleStageListClose;
	}

	void EventPlayBattleChange( int n )
	{
		txtLevelButton.Text			=	M2String.To( "TXT_BATTLE_LEVEL" ) + " " + M2Web_Battle._PlayBattleLevel;

		for( int i = 0 ; i < btnBattleArea.Length ; i++ )
		{
			btnBattleArea[ i ].SetData( i + 1 );
		}
		
		UpdateLevelBonusText();
	}

	void EventBattleStageListClose()
	{
		uiMap.SetArea( -1 );
	}

	void EventTabGroup( BattleStageGroupTableRow tb )
	{
		if( null == tb )
			return;

		// Taps are ignored while a stage list is already open, so the map area and the list stay
		// on the first group chosen.
		if( ! wndBattleStageList._IsHidden )
			return;

		uiMap.SetArea( tb.m_UIArea );

		wndBattleStageList.Show( tb );
		wndBattleLevelChange.Hide();
	}
	void EventReturn( IUIObject obj )
	{
		M2Sound.PlayButtonFail();

		ScreenManager.ScreenBringIn( ScreenTown._Name );
	}

	void EventLevelChange( IUIObject obj )
	{
		if( wndBattleLevelChange._IsHidden )
		{
			wndBattleLevelChange.Show();
		}
		else	
			wndBattleLevelChange.Hide();
	}

	void CheckTutorial()
	{
		if( TutorialManager.IsTutorial( TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD ) )
		{
			UITutorialPoint.instance.Show( new Vector3( 380f ,-180f ), M2String.To( "TXT_TUTORIAL_BATTLE_AREA_1" ), false );

		}


	}


	void UpdateLevelBonusText()
	{
		StringBuilder str = new StringBuilder();
		str.Append( M2String.To( "TXT_UI_BATTLE_LEVEL_BONUS_GOLD" ) );
		str.Append( " +" );
		// Example: at play level 2 the text reads gold +200% and rare boss +12%. At level 0 it
		// reads +100% and +10%.
		str.Append( 100 + (M2Web_Battle._PlayBattleLevel * 50 ));
		str.Append("%\n");
		str.Append( M2String.To( "TXT_UI_BATTLE_LEVEL_BONUS_RARE_BOSS" ) );
		str.Append(" +");
		str.Append( 10 + (M2Web_Battle._PlayBattleLevel ));
		str.Append("%");
		
		txtLevelBouns.Text			=	str.ToString();

	}

}
