/*
 * One-shot helper for a friend picked at random from M2Web_Social._FriendDataList. Start
 * deactivates the object when the list is empty or the friend's hero card has no table row.
 * Otherwise it fills in the icon and names and wires the button. A tap spawns that hero as an
 * allied unit. The follow label then tracks the unit's HP bar until BaseAction._EventBeginDead
 * reports the unit's death.
 */
using UnityEngine;

public class UIFriendHelpRandom : MonoBehaviour
{
	// 컴포넌트 설정 
	public UIButton			btnHelp;
	public SpriteText		txtFriendName;
	public SpriteText		txtFriendName_follow;

	protected DeckPlayer	m_DeckPlayer		= null;
	protected M2Web_Social.CFriendData m_FriendData;
	protected UIHeroIcon	iconHero			= null;
	
	private BaseAction		m_HelpHero			= null;

	private void Awake()
	{
		m_DeckPlayer			= DEFINE.Find<DeckPlayer>();
		
		iconHero				= UIHeroIcon.NewIcon();
		iconHero.transform.parent = transform;
		iconHero.transform.localPosition	= new Vector3( 0,15,10 );
		iconHero.transform.localRotation	= Quaternion.identity;
	}

	// Use this for initialization
	private void Start()
	{
		if( M2Web_Social._FriendDataList.Count > 0 )
		{
			// Random.Range with int bounds excludes the upper bound, so with 3 friends the index
			// is 0, 1 or 2.
			int index = Random.Range( 0, M2Web_Social._FriendDataList.Count );
			m_FriendData = M2Web_Social._FriendDataList[ index ];
		}

		// The loop only serves as a block that can be left early: each break falls through to
		// deactivation, and the success path returns before it.
		while( true )
		{
			if( m_FriendData == null ) break;

			CardTableRow card		= TableManager._CARD.GetRow( m_FriendData._HeroCard );
			if( card == null ) break;

			iconHero.SetIcon( card.m_Icon );
			iconHero.SetSize( 50,50 );

			txtFriendName.Text			= m_FriendData._NickName;
			txtFriendName_follow.Text	= m_FriendData._NickName;

			btnHelp.SetValueChangedDelegate( EventHelp );

			txtFriendName_follow.Hide( true );

			return;
		}

		this.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	private void Update()
	{
		if( false == GameManager._IsPlayAlive )	return;

		// 캐릭터가 살아 있으면 이름은 헤어바 위치로 이동 
		if( null != m_HelpHero
			&& !m_HelpHero._Data._IsDead
			&& null != m_HelpHero._Data._HpBar )
		{
			Vector3 v = m_HelpHero._Data._HpBar.transform.position;
			v.y += 10;
			txtFriendName_follow.transform.position = v;
		}
	}

	private void EventHelp( IUIObject obj )
	{
		PlayHelp();
	}

	private void PlayHelp()
	{
		// 도와줄 친구 등장 
		CardTableRow card		= TableManager._CARD.GetRow( m_FriendData._HeroCard );

		// Summons at x = DeckPlayer._SummonPosition, y = -210, then forces y -210 and z 450 on the
		// spawned object.
		GameObject go = m_DeckPlayer.UseCard( card, new Vector3( m_DeckPlayer._SummonPosition, -210 ) );
		if( null != go )
		{
			Vector3 v	= go.transform.position;
			v.y			= -210;
			v.z			= 450f;
			go.transform.position = v;

			m_HelpHero = go.GetComponent<BaseAction>();
			// Stats come from the card tables only; a new ItemTableRow is passed where
			// UIFriendHelp passes the friend's summed rune items.
			m_HelpHero._Data.Create( card.m_DataTable, card.m_AddtionDataTable, card.m_LevelDataTable, card.m_Enchant, DEFINE.eAlliance.LEFT, new ItemTableRow() );
			m_HelpHero._Data._IsFriend													= true;
		
			txtFriendName_follow.Hide( false );

			// Stay active so Update keeps moving the follow name and the death handler stays
			// subscribed; only the help controls are hidden.
			btnHelp.controlIsEnabled = false;
			btnHelp.Hide( true );
			txtFriendName.Hide( true );
			iconHero.gameObject.SetActive( false );
			return;
		}

		// Deactivating unsubscribes the death handler via OnDisable and stops Update.
		this.gameObject.SetActive( false );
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

		// Only the helper spawned here, matched by _CreateIndex, hides the follow name; other
		// deaths are ignored.
		if( m_HelpHero && act._CreateIndex == m_HelpHero._CreateIndex )
		{
			txtFriendName_follow.Hide( true );
		}
	}

}
