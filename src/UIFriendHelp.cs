/*
 * Summons the helper friend stored in M2Web_User._HelpFriendData as an allied unit, with a
 * cooldown. While play is alive, Update ticks a 30-second LcTimer each frame: with time left, the
 * button is disabled and the seconds are shown; at zero it returns to normal. PlayHelp resets and
 * pauses the timer, calls AddSetTime(5), spawns the friend's hero card and keeps the unit. The
 * timer is unpaused when the spawn fails, or when BaseAction._EventBeginDead reports that unit's
 * death; that event is subscribed only while enabled. While the unit lives, a second name label
 * follows its HP bar.
 */
using UnityEngine;

public class UIFriendHelp : MonoBehaviour
{
	// 컴포넌트 설정 
	public UIButton			btnHelp;
	public UIDynamicText	txtFriendName;
	public UIDynamicText	txtFriendName_follow;
	public UIDynamicText	txtCoolTime;

	protected DeckPlayer	m_DeckPlayer		= null;
	protected UIHeroIcon	iconHero			= null;
	
	protected LcTimer		m_tmHelpTime		= new LcTimer( 30.0f, true );		// 도와줄 시간을 30초간 측정한다.
	private	BaseAction		m_HelpHero			= null;

	private void Awake()
	{
		m_DeckPlayer			= DEFINE.Find<DeckPlayer>();
		
		iconHero				= UIHeroIcon.NewIcon();
		iconHero.transform.parent = transform;
		iconHero.transform.localPosition	= new Vector3( 0,15,10 );
		iconHero.transform.localRotation	= Quaternion.identity;
	}

	private void Start()
	{
		CardTableRow card		= TableManager._CARD.GetRow( M2Web_User._HelpFriendData._HeroCard );

		if( card != null )
		{
			iconHero.SetIcon( card.m_Icon );
			iconHero.SetSize( 50,50 );
		}
		else
		{
			// Without a card row for the friend's hero, the whole helper is deactivated and no
			// button delegate is wired.
			this.gameObject.SetActive( false );
		}

		txtFriendName.Text			= M2Web_User._HelpFriendData._NickName;
		txtFriendName_follow.Text	= M2Web_User._HelpFriendData._NickName;
		txtFriendName_follow.Hide( true );

		btnHelp.SetValueChangedDelegate( EventHelp );
	}
	
	// Update is called once per frame
	private void Update()
	{
		if( false == GameManager._IsPlayAlive )	return;

		m_tmHelpTime.Update();

		if( m_tmHelpTime.remain == 0.0f )
		{
			txtCoolTime.Text = "";
			
			if( !btnHelp.controlIsEnabled )
				btnHelp.SetControlState( UIButton.CONTROL_STATE.NORMAL );
		}
		else
		{
			// Remaining time is shown as a whole number; "f0" rounds 12.6 to "13".
			txtCoolTime.Text = m_tmHelpTime.remain.ToString( "f0" );
			
			if( btnHelp.controlIsEnabled )
				btnHelp.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		}

		// 캐릭터가 살아 있으면 이름은 헤어바 위치로 이동 
		if( null != m_HelpHero
			&& !m_HelpHero._Data._IsDead
			&& null != m_HelpHero._Data._HpBar )
		{
			Vector3 v = m_HelpHero._Data._HpBar.transform.position;
			// Places the follow name 10 units above the HP bar in world space.
			v.y += 10;
			txtFriendName_follow.transform.position = v;
		}
	}

	private void EventHelp( IUIObject obj )
	{
		// Taps are ignored while the cooldown is running.
		if( m_tmHelpTime.IsProgress() )	return;
		
		PlayHelp();
	}

	private void PlayHelp()
	{
		// 타임 세팅 
		m_tmHelpTime.Reset();
		m_tmHelpTime.Pause( true );
		m_tmHelpTime.AddSetTime( 5.0f );

		// 도와줄 친구 등장 
		CardTableRow card		= TableManager._CARD.GetRow( M2Web_User._HelpFriendData._HeroCard );

		// The summon spot uses DeckPlayer._SummonPosition as x and -210 as y. Afterwards the
		// spawned object is forced to y -210 and z 450.
		GameObject go = m_DeckPlayer.UseCard( card, new Vector3( m_DeckPlayer._SummonPosition, -210 ) );
		if( null != go )
		{
			Vector3 v	= go.transform.position;
			v.y			= -210;
			v.z			= 450;
			go.transform.position = v;

			m_HelpHero = go.GetComponent<BaseAction>();
			// Unit stats come from the card's data, addition, level and enchant tables plus the
			// summed items of the friend's rune list, on the LEFT alliance.
			m_HelpHero._Data.Create( card.m_DataTable, card.m_AddtionDataTable, card.m_LevelDataTable, card.m_Enchant, DEFINE.eAlliance.LEFT, ItemManager.SumItemTable( M2Web_User._HelpFriendData._RuneList.ToArray() ) );
			m_HelpHero._Data._IsFriend													= true;
		
			txtFriendName_follow.Hide( false );
		}
		else
		{
			// Spawn failed, so the reset timer is unpaused at once and the countdown runs without
			// waiting for a death.
			m_tmHelpTime.Pause( false );
		}
	}

	private void OnEnable()
	{
		BaseAction._EventBeginDead		+= EventDeadUnit;
	}

	private void OnDisable()
	{
		BaseAction._EventBeginDead		-= EventDeadUnit;
	}

	// 유닛이 사망했다. 
	public void	EventDeadUnit( BaseAction act )
	{
		if( null == act ) return;

        // Matching on _CreateIndex means only this helper's death restarts the cooldown, not
        // deaths of other units.
        if (m_HelpHero && act._CreateIndex == m_HelpHero._CreateIndex)
		{
			m_tmHelpTime.Reset();
			m_tmHelpTime.Pause( false );
			
			txtFriendName_follow.Hide( true );
		}
	}

}
