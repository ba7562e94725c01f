/*
 * Runs a scripted first-play lesson. Awake and Start reset the game systems and build the decks,
 * the hero, one enemy target, the stage and the control buttons. Update then advances a linear
 * step machine each frame: each step waits for a condition (the hero within 30 units of the move
 * marker, the enemy dead, a skill used, or enough elapsed time), sets up the next lesson and calls
 * NextStep. Button handlers act only during the steps that allow them. EndTutorial runs after the
 * last step or on give-up, and the web request's success event moves to the town scene.
 */
using UnityEngine;

public class MainLoopTutorial1 : MonoBehaviour 
{
	private const float START_POSITION = 200f;
	private const int FREE_MOVE_COUNT = 5;
	public enum eTutorialStep
	{
		HERO_MOVE_TARGET_01,				// 0 : 캐릭터 이동 가이드 1
		HERO_MOVE_TARGET_02,
		HERO_MOVE_END,

		HERO_MOVE_PASS_MONSTER,				// 3 : 몬스터 통과 가이드
		HERO_MOVE_PASS_MONSTER_END,

		HERO_MOVE_ATTACK_MONSTER,			// 5 : 몬스터 공격 가이드
		HERO_MOVE_ATTACK_MONSTER_END,

		HERO_MOVE_AUTO_ATTACK,				// 7 : 전진공격 가이드
		HERO_MOVE_AUTO_ATTACK_END,

		HERO_USE_SPELL,						// 9 : 스킬 사용 가이드
		HERO_USE_SPELL_END,
	}

	public Hud _HUD;
	private DeckPlayer playerDeck;			// 플레이어 덱
	private DeckAI aiDeck;					// 적 덱

	/// <summary>
	/// Set only by InitPlayerHero; while it is null, Update returns early and the lesson never
	/// advances.
	/// </summary>
	private BaseAction m_heroAction = null;

	/// <summary>
	/// Only SetStep writes this, so UpdateText always runs with it; steps advance strictly in enum
	/// order.
	/// </summary>
	private eTutorialStep m_Step;
	
	private UIControllButton btnLeft;
	private UIControllButton btnRight;
	private UIControllButton btnAttack;
	private UIControllButtonSkill btnSkill;

	public GameObject efMovePoint;
	public GameObject objEnemyTarget;

	protected ActionNormal actEnemyTarget = null;

	public UITextBox		textbox;
	/// <summary>
	/// Reset to 0 by NextStep, so the 1.5 and 2.0 second waits are measured from entering the
	/// current step.
	/// </summary>
	private float			m_fStepElapsedTime;

	/// <summary>
	/// Incremented only by EventSkill during HERO_USE_SPELL; Update advances once it reaches 1.
	/// </summary>
	private int				m_nSpellCount;

	/// <summary>
	/// Makes EndTutorial run once, even if the last step and a give-up both trigger it.
	/// </summary>
	private bool			isEnd;

	void Awake()
	{
		//튜토리얼 : UI 스트립트 초기화
		GameObjectPool.instance.HideAll();		
		AbilityManager.Init();
		BaseAction.CLEAR();
		playerDeck = DEFINE.Find<DeckPlayer>();
		aiDeck = DEFINE.Find<DeckAI>();
		
		textbox.SetText(string.Empty);
		GameManager.ResetGameData();
		// Field initializers run before Awake, so these bounds are already -200 and 200 here.
		GameManager.SetDeadLine( STAGE_SIZE_MIN, STAGE_SIZE_MAX );
		
		M2Sound.Play("BGM04_Event");
	}

	private float STAGE_SIZE_MIN = -200.0f;
	private float STAGE_SIZE_MAX = 200.0f;

	// Use this for initialization
	void Start () 
	{
		_HUD.barTop.SetMode(UITopBar.eMode.SCENARIO);
		_HUD.barTop.SetTitle(M2String.To(TutorialManager._Data.m_TutorialTitleText1));
		_HUD.barTop.SetRank(0);
		_HUD.barTop.btnPause.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		efMovePoint.SetActive(true);
		
		InitPlayerDeck();				// 유닛 덱 생성
		InitAIDeck();					// 몬스터 덱 생성
		InitPlayerHero();				// 주인공 영웅 생성
		InitMonster();					// 몬스터 생성
		InitStageMap();					// 배경 생성
		// Buttons must exist before the prompt below reads btnRight's position, and the hero must
		// exist before Update can run any step.
		InitButton();					// 버튼

		UITutorialPoint.instance.Show(btnRight.transform.position, M2String.To("TXT_TUTORIAL_HERO_MOVE_LONG_TAB"), true);
		SetStep(eTutorialStep.HERO_MOVE_TARGET_01);
		
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);
		
		M2SDK.Tracking("tutorial", "character", true);
	}

	// Update is called once per frame
	void Update () 
	{
		if((null == m_heroAction) == true)
		{
			return;
		}

		m_fStepElapsedTime += Time.deltaTime;

		switch(m_Step)
		{
		case eTutorialStep.HERO_MOVE_TARGET_01:
			// Arrival test: a hero at x=175 with the marker at 150 gives 25 < 30, so movement
			// stops.
			if(Mathf.Abs(m_heroAction._PosX - efMovePoint.transform.position.x) < 30f)
			{
				MoveStop();

				Vector3 v = efMovePoint.transform.position;
				// Mirrors the marker to the positive side for the leftward-move step, e.g. -150
				// becomes 150.
				v.x = Mathf.Abs(v.x);
				efMovePoint.transform.position = v;

				UITutorialPoint.instance.Show(btnLeft.transform.position, M2String.To("TXT_TUTORIAL_HERO_MOVE_LONG_TAB"), true);

				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_TARGET_02:
			if(Mathf.Abs(m_heroAction._PosX - efMovePoint.transform.position.x) < 30f)
			{
				MoveStop();
				
				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_END:
			// After the 1.5 s pause the hero returns to its start, and the inactive enemy target
			// is shown and registered with BaseAction.
			if(m_fStepElapsedTime > 1.5f)
			{
				m_heroAction._Pos = m_heroAction._StartPosition;
				M2Effect.Play("SUMMON_UNIT_2", m_heroAction);

				objEnemyTarget.SetActive(true);

				BaseAction.ADD(actEnemyTarget);
				M2Effect.Play("SUMMON_UNIT_1", actEnemyTarget);
				
				Vector3 v = efMovePoint.transform.position;
				v.x = -250.0f;
				efMovePoint.transform.position = v;

				// The left bound is widened from -200 to -250 so the hero can reach the new marker
				// beyond the enemy.
				GameManager.SetDeadLine( -250.0f, STAGE_SIZE_MAX );

				UITutorialPoint.instance.Show(btnRight.transform.position, M2String.To("TXT_TUTORIAL_HERO_MOVE_LONG_TAB"), true);

				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_PASS_MONSTER:
			if(Mathf.Abs(m_heroAction._PosX - efMovePoint.transform.position.x) < 30f)
			{
				MoveStop();
				
				NextStep();
			}
			break;

		case eTutorialStep.HERO_MOVE_PASS_MONSTER_END:
			if(m_fStepElapsedTime > 1.5f)
			{
				m_heroAction._Pos = m_heroAction._StartPosition;
				M2Effect.Play("SUMMON_UNIT_2", m_heroAction);

				// Recreates the enemy's data with the regular monster ID, which the next two steps
				// wait on through _IsDead.
				actEnemyTarget._Data.Create(TutorialManager._Data.m_Tutorial_Monster_ID, 0, 0, 0, DEFINE.eAlliance.RIGHT, new ItemTableRow());
				actEnemyTarget._PosX = -150f;

				Vector3 v = efMovePoint.transform.position;
				v.x = -10.0f;
				efMovePoint.transform.position = v;

				M2Effect.Play("SUMMON_UNIT_1", actEnemyTarget);
				
				NextStep();
			}
			break;
			
		case eTutorialStep.HERO_MOVE_ATTACK_MONSTER:
			// 타겟의 몬스터 해치우면
			if(actEnemyTarget._Data._IsDead == true)
			{
				efMovePoint.SetActive(false);
				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_ATTACK_MONSTER_END:
			if(m_fStepElapsedTime > 1.5f)
			{
				m_heroAction._Pos = m_heroAction._StartPosition;
				M2Effect.Play("SUMMON_UNIT_2", m_heroAction);
				
				// The enemy is returned to idle, rebuilt and registered again before the
				// attack-button lesson starts.
				actEnemyTarget._StateMachine.ChangeState(State_Idle_Battle.New());
				actEnemyTarget._Data.Create(TutorialManager._Data.m_Tutorial_Monster_ID, 0, 0, 0, DEFINE.eAlliance.RIGHT, new ItemTableRow());
				
				BaseAction.ADD(actEnemyTarget);
				M2Effect.Play("SUMMON_UNIT_1", actEnemyTarget);
				
				UITutorialPoint.instance.Show(btnAttack.transform.position, string.Empty, false);
				btnAttack.EnableButton(true);

				MoveStop();
				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_AUTO_ATTACK:
			if(actEnemyTarget._Data._IsDead == true)
			{
				NextStep();
			}
			break;
		case eTutorialStep.HERO_MOVE_AUTO_ATTACK_END:
			if(m_fStepElapsedTime > 1.5f)
			{
				btnAttack.EnableButton(false);

				if(null != actEnemyTarget)
				{
					// The enemy object is destroyed here; the later step checks it again with
					// Unity's overloaded null comparison.
					GameObject.Destroy(actEnemyTarget.gameObject);
				}

				m_heroAction._Pos = m_heroAction._StartPosition;
				M2Effect.Play("SUMMON_UNIT_2", m_heroAction);
				
				btnSkill.HideParticle(false);		
				UITutorialPoint.instance.Show(btnSkill.transform.position, string.Empty, false);

				MoveStop();
				NextStep();
			}
			break;
		case eTutorialStep.HERO_USE_SPELL:
			if(m_nSpellCount >= 1)
			{
				NextStep();
			}
			break;
		case eTutorialStep.HERO_USE_SPELL_END:
			// After the last step's text has shown for 2 s, any left-mouse press ends the lesson.
			if(m_fStepElapsedTime > 2.0f && Input.GetMouseButtonDown(0) == true)
			{
				if(null != actEnemyTarget)
				{
					GameObject.Destroy(actEnemyTarget.gameObject);
				}

				EndTutorial();
			}
			break;

		}
	}

	void OnEnable()
	{
		M2Web_Card.WebDefaultFirstCard._EventSuccess	+= EventWebDefaultFirstCardSuc;
		GameManager._EventGameStateChanged				+= EventGameStateChanged;
	}

	void OnDisable()
	{
		M2Web_Card.WebDefaultFirstCard._EventSuccess	-= EventWebDefaultFirstCardSuc;
		GameManager._EventGameStateChanged				-= EventGameStateChanged;
	}

	void EndTutorial()
	{
		// Resets nothing and only sends the request; the scene change waits for
		// EventWebDefaultFirstCardSuc.
		if(isEnd)
		{
			return;
		}

		isEnd = true;
		GameObjectPool.instance.HideAll();
		M2Web.SendData(new M2Web_Card.WebDefaultFirstCard(), true);
	}

	/// <summary>
	/// Subscribed in OnEnable; starts the next tutorial before loading the town scene.
	/// </summary>
	void EventWebDefaultFirstCardSuc()
	{
		TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO);
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	// 스텝 함수
	void SetStep(eTutorialStep step)
	{
		m_Step = step;
		UpdateText();
	}

	void NextStep()
	{
		// Resetting the timer here starts every step's wait from zero.
		m_fStepElapsedTime = 0;

		// Only these listed steps play the step-up sound; HERO_MOVE_PASS_MONSTER,
		// HERO_MOVE_ATTACK_MONSTER, HERO_MOVE_AUTO_ATTACK and HERO_USE_SPELL advance silently.
		switch(m_Step)
		{
		case eTutorialStep.HERO_MOVE_TARGET_01:
		case eTutorialStep.HERO_MOVE_TARGET_02:
		case eTutorialStep.HERO_MOVE_END:
		case eTutorialStep.HERO_MOVE_PASS_MONSTER_END:
		case eTutorialStep.HERO_MOVE_ATTACK_MONSTER_END:
		case eTutorialStep.HERO_MOVE_AUTO_ATTACK_END:
		case eTutorialStep.HERO_USE_SPELL_END:
			M2Sound.Play("Fx_UI07_SpecUp");
			break;
		}

		// Relies on the enum order; from HERO_MOVE_PASS_MONSTER (3) the next step is 4, and the
		// text key becomes TUTORIAL_0_4.
		SetStep(m_Step+1);
	}


	void InitPlayerDeck() {
		playerDeck.Initialize(DEFINE.eAlliance.LEFT, new ItemTableRow(), START_POSITION, new int[] { });
	}
	
	// 몬스터 출전 데크 생성
	void InitAIDeck() {
		aiDeck.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), START_POSITION, new int[] { });
	}

	void InitMonster()
	{
		// The enemy is built from m_Tutorial_Monster_ID_Never_Die for the pass lesson, and later
		// steps recreate it with m_Tutorial_Monster_ID.
		objEnemyTarget.AddComponent<BaseData>();
		actEnemyTarget = objEnemyTarget.AddComponent<ActionNormal>();
		
		if(true == actEnemyTarget._Data.Create(TutorialManager._Data.m_Tutorial_Monster_ID_Never_Die, 0, 0, 0, DEFINE.eAlliance.RIGHT, new ItemTableRow()))
		{
			actEnemyTarget.SetResourceList( new ResourceTableRow() );
			actEnemyTarget.Create(new CardTableRow(), "0", actEnemyTarget._Pos, null );
			actEnemyTarget._IsMove = false;
			// Kept hidden and out of the BaseAction list until HERO_MOVE_END shows and adds it.
			actEnemyTarget.gameObject.SetActive(false);
		}
	}
	
	private void InitButton()
	{
		btnLeft = DEFINE.Find<UIControllButtonLeft>();
		btnRight = DEFINE.Find<UIControllButtonRight>();
		btnSkill = DEFINE.Find<UIControllButtonSkill>();
		btnAttack = DEFINE.Find<UIControllButtonStop>();
		
		// The button found as UIControllButtonStop serves as the attack button in this lesson.
		btnAttack._EventButtonDown = EventMoveAttack;
		
		btnLeft._EventButtonDown = EventLeftDown;
		btnLeft._EventButtonUp = EventMoveStop;
		btnRight._EventButtonDown = EventRightDown;
		btnRight._EventButtonUp = EventMoveStop;
		btnSkill._EventButtonDown = EventSkill;
		
		btnSkill.HideParticle(true);
		btnAttack.EnableButton(false);
	}
	
	private void EventLeftDown(IUIObject obj)
	{
		// The left prompt is hidden only in the second move step, where it points at btnLeft.
		if(m_Step == eTutorialStep.HERO_MOVE_TARGET_02 && true == UITutorialPoint.instance._IsShow )
		{
			UITutorialPoint.instance.Hide(true);
		}
		
		if( IsReadyMoveStep() == true)
		{
			Move(Vector3.left, true);
		}
	}
	
	private void EventRightDown(IUIObject obj)
	{
		// These are the steps whose prompt points at btnRight.
		if(m_Step == eTutorialStep.HERO_MOVE_PASS_MONSTER || m_Step == eTutorialStep.HERO_MOVE_TARGET_01)
		{
			if(true == UITutorialPoint.instance._IsShow)
			{
				UITutorialPoint.instance.Hide(true);
			}
		}

		if( IsReadyMoveStep() == true)
		{
			Move(Vector3.right, true);
		}
	}
	
	private void EventMoveStop()
	{
		if( IsReadyMoveStep() == true)
		{
			MoveStop();
		}
	}
	
	private void EventMoveAttack(IUIObject obj)
	{
		if( m_Step == eTutorialStep.HERO_MOVE_AUTO_ATTACK)
		{
			if(true == UITutorialPoint.instance._IsShow)
			{
				UITutorialPoint.instance.Hide(true);
			}
			
			btnAttack.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			// Passes false for the move flag, unlike the left and right buttons, which pass true.
			Move(Vector3.right, false);
		}
	}
	
	private void EventSkill(IUIObject obj)
	{
		if( m_Step == eTutorialStep.HERO_USE_SPELL)
		{
			if(true == UITutorialPoint.instance._IsShow)
			{
				UITutorialPoint.instance.Hide(true);
			}
				
			// The count rises before UseSkill, and only during HERO_USE_SPELL, so skill presses at
			// other steps are ignored.
			++m_nSpellCount;
			m_heroAction.UseSkill();
		}
	}
	
	bool IsReadyMoveStep()
	{
		// Left, right and release are accepted only in steps 0, 1, 3 and 5; in any other step the
		// handlers do nothing.
		return (m_Step == eTutorialStep.HERO_MOVE_TARGET_01 || m_Step == eTutorialStep.HERO_MOVE_TARGET_02
			|| m_Step == eTutorialStep.HERO_MOVE_ATTACK_MONSTER || m_Step == eTutorialStep.HERO_MOVE_PASS_MONSTER);
	}
	
	
	// ========================================
	// 내 세션 캐릭터
	void InitPlayerHero() {
		// 캐릭터 아이디를 이용한 테이블
		CardTableRow row = TableManager._CARD.GetRow(TutorialManager._Data.m_Tutorial_Hero_ID);
		// If the hero cannot be made, m_heroAction stays null and Update never advances.
		if( null == row || null == playerDeck)
		{
			return;
		}
		
		// 캐릭터 테이블 아이디를 이용해서 캐릭터 생성
		GameObject myHeroObj = playerDeck.CreateMainObject(row, new Vector3(START_POSITION, -210.0f, 500.0f), true, null);
		
		if(null == myHeroObj)
		{
			return;
		}
		
		BaseData _data = myHeroObj.GetComponent<BaseData>();
		if( ((bool)_data == true) && ((bool)_data._HpBar == true) ) 
		{
			_data._HpBar.ShowFrame(true);
		}
		
		// The hero action is taken only when _HUD is set, because the HUD is bound to it in the
		// same block.
		if((bool)_HUD) 
		{
			// 캐릭터 오브젝트에서 BaseAction 컴포넌트를 얻어와서 Idle 상태로 전환
			m_heroAction = myHeroObj.GetComponent<BaseAction>();
			m_heroAction._StateMachine.ChangeState(State_Idle_Battle.New());
			m_heroAction._IsMove = false;
			_HUD.SetHero(m_heroAction);
			_HUD.SetIcon(row.m_Icon);
			GameManager._MainHero = m_heroAction;
		}
	}
	
	void InitStageMap() 
	{
		// Each early return leaves the lesson without a stage, but it still runs.
		Object obj = Resources.Load("Prefabs/Stage/s_001_01");
		if(null == obj)
		{
			return;
		}
		
		GameObject stageObj = (GameObject)Instantiate(obj);
		if(null == stageObj)
		{
			return;
		}
		
		MapSystem mapSystem = stageObj.GetComponent<MapSystem>();
		if((bool)mapSystem) 
		{
			// Called with (0, 0) on the loaded stage's MapSystem.
			mapSystem.SetLimit(0, 0);
		}
	}

	// 이동합니다.
	void Move(Vector3 dir, bool freemove)
	{
		// The direction is set before the state change so State_Move can use it, then set again
		// with the facing.
		m_heroAction._IsMove = true;
		m_heroAction._Data._MoveDirection = dir;
		m_heroAction._StateMachine.ChangeState(State_Move.New(freemove));

		// 이동 방향으로 바라보게 처리
		m_heroAction._Data._MoveDirection = dir;
		m_heroAction.RotateScale(dir);
	}
	
	// 멈춤
	void MoveStop()
	{
		m_heroAction._IsMove = false;
		// Stopping always turns the hero to face right, whichever way it was moving.
		m_heroAction._Data._MoveDirection = Vector3.right;
		m_heroAction.RotateScale(Vector3.right);
		m_heroAction._StateMachine.ChangeState(State_Idle_Battle.New());
	}
	
	// 포기하면 튜토리얼 종료
	void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr) {
		if(prev == curr){
			return;

		}

		// Only GIVE_UP ends the lesson; repeated reports of the same state are ignored above.
		switch ( curr ) {
		case GameManager.eGameState.GIVE_UP:
			{
				EndTutorial();
			}
			break;
		}
	}
	
	void OnGUI() {
	}
	
	void UpdateText() {
		// Text keys follow the step number, e.g. HERO_USE_SPELL (9) reads TUTORIAL_0_9.
		textbox.SetText(M2String.To("TUTORIAL_0_" + (int)m_Step));
	}
}
