/*
 * Runs one battle stage scene. The static SetStage picks the stage row before the scene loads, and
 * Awake registers that row with GameManager. The Start coroutine builds the map, both decks, the
 * hero and the wave set, waits until loading reaches its fade-in state, creates both bases and
 * then starts the first monster wave. When a wave ends, EventMonsterWaveEnd opens the wave-clear
 * window, whose close callback sends a WebWaveClear request; WebWaveClearSuccess then either
 * switches to VICTORY or sets up the next wave through CorWaveStartAnimation. Game state changes
 * reach EventGameStateChanged, which dispatches to the victory, defeat and give-up handlers, and
 * unit deaths reach EventDeadUnit, which can end the game or clear the wave.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class MainLoopBattleStage : MonoBehaviour
{
	public Hud	_HUD;
	public BattleWaveManager waveManager;

	DeckPlayer	m_DeckPlayer;
	DeckAI		m_DeckAI;

	MapSystem	m_MapSystem;

	public GameObject			objWaveStart;
	public GameObject			objWaveFade;	// 스테이지 웨이브 별 페이드 인/아웃

	public UIWindowResult_battle			wndResult;
	public UIWindowResult_battle_Box		wndResultBox;


	/// <summary>
	/// User level read in Awake, before any reward arrives; it is passed to the result window so it
	/// shows the level the battle started at.
	/// </summary>
	protected int				m_nStartLevel;

	/// <summary>
	/// Stage row shared across scenes; it is set by SetStage, and if it is still null when Awake
	/// runs, Awake uses row 1.
	/// </summary>
	public static BattleStageTableRow	_Stage;
	/// <summary>
	/// Group given to SetStage; here it is only sent back in the WebWaveClear request.
	/// </summary>
	protected static int				m_UniqueGroup;

	/// <summary>
	/// Keys of wave-clear requests already sent, made of stage index and wave joined by a slash,
	/// e.g. stage 12 wave 3 gives "12/3"; a repeated window close for the same wave sends nothing.
	/// </summary>
	private HashSet<string> m_SendInfo = new HashSet<string>();

	/// <summary>
	/// Returns false when the table has no row for idx; _Stage is then null, and Awake substitutes
	/// row 1.
	/// </summary>
	public static bool SetStage(int group,int idx)
	{
		m_UniqueGroup = group;
		_Stage =  TableManager._BATTLE_STAGE.GetRow(idx);
		return _Stage != null;
	}

	void Awake()
	{
		m_DeckPlayer = DEFINE.Find<DeckPlayer>();
		m_DeckAI	 = DEFINE.Find<DeckAI>();

		m_nStartLevel = M2Web_User._Level;

		if (_Stage == null)
		{
			_Stage =  TableManager._BATTLE_STAGE.GetRow(1);
		}

		GameManager._StageName = M2String.To(_Stage.m_StageName);
		GameManager._GameMode = GameManager.eGameMode.BATTLE;

		GameManager.SetDeadLine(_Stage.m_DeadLine);
		GameManager.ResetGameData ();

		BaseAction.CLEAR();
	}

	/// <summary>
	/// The steps before the first yield run in this order because later ones depend on earlier
	/// ones: the hero is created through the player deck, and SetCameraPosition needs the map
	/// system found by InitStageMap.
	/// </summary>
	IEnumerator Start()
	{
		_HUD.barTop.SetMode(UITopBar.eMode.BATTLE);

		// ------------------------------------
		// 전투씬에서 사용할 맵
		InitStageMap();

		// ------------------------------------
		// 좌측 진영 카드 덱
		InitPlayerDeck( ref m_DeckPlayer );

		// ------------------------------------
		// 우측 진영 카드 덱
		InitAIDeck();

		// ------------------------------------
		// 좌측 진영 영웅
		InitPlayerHero();

		// -------------------------------------
		// 매인 웨이브
		InitWave();

		ObjectLoading();

		GameManager.ChangeGameState(GameManager.eGameState.READY);

		// 어빌리티 초기화
		AbilityManager.Init();

		// ESC 팝업 윈도우 초기화
		UIWindowPause.HideWindow ();

		// 웨이브 보스업, ABM업 처리 윈도우 초기화
		UIWindowWaveClear.HideWindow ();

		// 전투결과 윈도우 초기화
		wndResult.Hide ();
		wndResultBox.Hide ();

		// 탑바에 스테이지 이름와 난이도 표기
		_HUD.barTop.SetTitle (GameManager._StageName);
		_HUD.barTop.SetRank (M2Web_Battle._PlayBattleLevel);

		// 배경의 카메라 포지션 이동
		m_MapSystem.SetCameraPosition(_Stage.m_HomePosition);

		// -----------------------
		// 튜토리얼 예외 처리
		CheckTutorial();

		// 로딩이 끝나기 전까지 대기

		while(UILoading._LoadingState != UILoading.eState.WAIT_FADE_IN)
		{
			// The bases are created only after the loading screen reports WAIT_FADE_IN.
			yield return null;
		}

		InitHomeBase();

		// ------------------------------------
		// 적 베이스
		InitAIBase();

		// Waits until loading has finished before the WAVE START animation, the voice, the music
		// and the switch to INPLAY.
		while(UILoading._IsLoading)
			yield return null;

		// -------------------------------------
		// "WAVE START" 애니
		if(objWaveStart)
		{
			// Stopping first makes Play start the clip from the beginning.
			objWaveStart.animation.Stop();
			objWaveStart.animation.Play();
		}
		
		PlayHeroVoice();

		M2Sound.Play( _Stage.m_BGM);

		// INPLAY is set before the wave starts because EventDeadUnit only checks base deaths in
		// that state.
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);

		// -------------------------------------
		// 웨이브 시작
		waveManager.StartNextMonsterWave();
		BattleWaveManager.Pause(false);

	}

	/// <summary>
	/// 리소스 로딩을 미리한다.
	/// 
	/// </summary>
	void ObjectLoading(){
		// Preloads resources for each non-null card in the player's deck list; null entries are
		// skipped.
		List<WebCardData> cardlist = WebCardData.DeckList ();

		foreach(WebCardData i in cardlist){
			if(i == null){
				continue;
			}

			GameManager.ResourceLoad(TableManager._CARD.GetRow(i._TableIndex),3);
		}
	}

	void Update()
	{
		GameManager.UpdateGameTime();
	}

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable; removing a new delegate works because
		// delegate equality compares target and method.
		BattleWaveManager._EventMonsterWaveEnd +=	new System.Action<BattleWaveTableRow,int>(		EventMonsterWaveEnd);
		GameManager._EventGameStateChanged		+=	new System.Action<GameManager.eGameState, GameManager.eGameState>(	EventGameStateChanged);

		BaseAction._EventBeginDead				+=	new System.Action<BaseAction>(EventDeadUnit);
		
		M2Web_Battle.WebWaveClear._EventSuccess	+=	new System.Action<M2Web_Battle.CRewardData>(WebWaveClearSuccess);
	}

	void OnDisable()
	{
		BattleWaveManager._EventMonsterWaveEnd -= new System.Action<BattleWaveTableRow, int>(EventMonsterWaveEnd);
		GameManager._EventGameStateChanged -= new System.Action<GameManager.eGameState,GameManager.eGameState>(			EventGameStateChanged);
		BaseAction._EventBeginDead -= new System.Action<BaseAction>(EventDeadUnit);
		M2Web_Battle.WebWaveClear._EventSuccess -= new System.Action<M2Web_Battle.CRewardData>(WebWaveClearSuccess);
	}

	void EventMonsterWaveEnd(BattleWaveTableRow tb , int difficult)
	{
		// Soul is emptied at the end of each wave; WebWaveClearSuccess refills it from the window
		// choice when the next wave starts.
		m_DeckPlayer._Soul = 0;
		m_MapSystem.StopFollow();

		BaseAction mainHero = GameManager._MainHero;
		if (mainHero && 
		    mainHero._Controller) {
			// Remembered so that CorWaveStartAnimation can put the hero back into attack movement
			// in the next wave.
			m_LastHeroTurn = GameManager._MainHero._Controller._Turn;
		}

		BaseAction.VOD_ALL(DEFINE.eAlliance.LEFT, true);

		GameEndAnimation animterm = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if (animterm)
		{
			// A wave with a buff plays the victory animation first and opens the window in mode 1
			// afterwards; otherwise mode 0 opens at once. Neither happens when the scene has no
			// GameEndAnimation.
			if( tb.m_WaveBuff != 0 )
			{
				// 윈도우 버프선택 있음.
				animterm.Play(EventAnimationWaveVictory);
			}
			else 
			{
				// 윈도우 버프선택 없음.
				UIWindowWaveClear.ShowWindow ( 0 , new Vector3( 0 , 0, 600 ), EventWindowWaveRewardClose );
			}
		}
	}

	void EventAnimationWaveVictory()
	{
		// 윈도우 버프선택 있음.
		UIWindowWaveClear.ShowWindow ( 1 , new Vector3( 0 , 0, 600 ), EventWindowWaveRewardClose );
	}

	void EventWindowWaveRewardClose(UIWindowWaveClear.CInfo info)
	{
		// _LastWave only advances once the server answers, so repeated closes before then produce
		// the same key.
		string sendkey = _Stage.m_UniqueIndex.ToString() + "/" + GameManager._LastWave;

		if (m_SendInfo.Contains (sendkey))
			return;

		m_SendInfo.Add (sendkey);

		// 정보를 클래스에 저장해 놓았다 .
		m_SelectInfo= info;

		// 버프를 선택하면 결과를 보열준다.
		M2Web.SendData (new M2Web_Battle.WebWaveClear (m_UniqueGroup, _Stage.m_UniqueIndex, M2Web_Battle._PlayBattleLevel, GameManager._LastWave),true);

	}

	/// <summary>
	/// Hero deaths are counted in any state. Base deaths only matter while INPLAY: losing the home
	/// base card sets DEFEAT, and losing the enemy base card clears the wave.
	/// </summary>
	public void EventDeadUnit( BaseAction act )
	{
		if( null == act )
			return;

		// 영웅 죽음 체크
		if( act._Data._IsHero)
			GameManager.IncreasHeroDeadCount();

		if( GameManager._GameState == GameManager.eGameState.INPLAY )
		{
			// 기지가 파괴됬는지 체크
			if( act._CardIndex == _Stage.m_HomeBaseCardID )
				GameManager.ChangeGameState( GameManager.eGameState.DEFEAT );
			// 적핵이 파괴되었는지 체크
			else if( act._CardIndex == _Stage.m_EnemyBaseCardID )
			{
				waveManager.WaveClear();
			}
		}
	}

	/// <summary>
	/// Skips the ending when the state already reads DEFEAT; otherwise plays the end animation,
	/// whose callback shows the results.
	/// </summary>
	void GameVictory()
	{
		if( GameManager._GameState == GameManager.eGameState.DEFEAT ) return;

		BaseAction.VOD_ALL(DEFINE.eAlliance.LEFT,false);

		GameEndAnimation animterm = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if (animterm)
		{
			animterm.Play( EventAnimationResultVictory);
		}
	}

	/// <summary>
	/// Reads m_RewardData and m_bReward, which the last WebWaveClearSuccess stored before it set
	/// VICTORY.
	/// </summary>
	void EventAnimationResultVictory()
	{
		M2Sound.Play( "FX_PRC01_Win" );

		wndResult.Show( _Stage.m_UniqueIndex, m_nStartLevel);
		wndResultBox.Show( m_RewardData );

		if (m_bReward)
			UIMessageBox.ShowMessageBox("MSG_BATTLE_RANK_GIFT");
	
		M2Web_User.CheckWithFriendToAdd();
		
		{	// Tracking
			M2SDK.Tracking("first_battle_clear",_Stage.m_UniqueIndex.ToString(),true);

		}

		// Only levels 0 to 2 are tracked, as battle_clear_1 to battle_clear_3; e.g. level 1 sends
		// battle_clear_2.
		if (M2Web_Battle._PlayBattleLevel >= 0 &&
		    M2Web_Battle._PlayBattleLevel < 3) {
			M2SDK.Tracking("battle_clear_" + (M2Web_Battle._PlayBattleLevel + 1), _Stage.m_UniqueIndex.ToString(),false);
		}
	}

	/// <summary>
	/// Mirrors GameVictory for the losing side: it is skipped when the state reads VICTORY, and the
	/// result window appears after the end animation.
	/// </summary>
	void GameDefeat()
	{
		if( GameManager._GameState == GameManager.eGameState.VICTORY ) return;

		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT,false);

		M2Sound.Play( "FX_PRC02_Loss" );

		GameEndAnimation animterm = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if (animterm)
		{
			animterm.Play( EventAnimationResultDefeat);
		}
	}

	void EventAnimationResultDefeat()
	{
		M2Sound.Play( "FX_PRC02_Loss" );
		
		wndResult.Show( _Stage.m_UniqueIndex, m_nStartLevel);
	}

	/// <summary>
	/// Unlike defeat, giving up shows the result window at once, without the end animation.
	/// </summary>
	void GameGiveUp()
	{
		if( GameManager._GameState == GameManager.eGameState.VICTORY ) return;

		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT,false);

		M2Sound.Play( "FX_PRC02_Loss" );

		wndResult.Show( _Stage.m_UniqueIndex, m_nStartLevel);
	}

	void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr)
	{
		// A notification with an unchanged state is ignored, so an ending handler runs only on a
		// real transition.
		if( prev == curr ) return;

		switch(curr)
		{
		case GameManager.eGameState.VICTORY: GameVictory();		break;
		case GameManager.eGameState.DEFEAT: GameDefeat();		break;
		case GameManager.eGameState.GIVE_UP: GameGiveUp();		break;
		}
	}

	void		CheckTutorial()
	{
		if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD))
		{
			TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD);
		}
	}

	/// <summary>
	/// Builds the card index array from the non-null deck entries in deck order, then sets the deck
	/// up on the LEFT side at the stage home position with the equipped item.
	/// </summary>
	void InitPlayerDeck( ref DeckPlayer deck )
	{
		if( null == deck ) return;

		List<int> cardList = new List<int>();

		List<WebCardData> CardDataList = WebCardData.DeckList();
		foreach (WebCardData i in CardDataList)
		{
			if(i == null)
			{
				continue;
			}
			cardList.Add(i._TableIndex);
		}

		deck.Initialize(DEFINE.eAlliance.LEFT,
					   ItemManager.GetEquipItem(true),
					   _Stage.m_HomePosition,
					   cardList.ToArray());
	}

	void InitAIDeck()
	{
		if( null == m_DeckAI ) return;

		// The AI side starts with an empty item row, position 0 and no cards; its base is added
		// later by InitAIBase.
		m_DeckAI.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), 0, new int[] { });
	}

	

	void InitPlayerHero()
	{
		// 플레이어의 카드 데이터를 받는다
		CardTableRow heroCard = TableManager._CARD.GetRow( WebCardData._HeroCard._TableIndex);
		// A hero index that is missing from the table falls back to a fixed default card row.
		if( heroCard == null )	// 테이블에 없는 아이디, 기본 카드 아이디로 교체
			heroCard = TableManager._CARD.GetRow(6601);

		if( null == heroCard || null == m_DeckPlayer ) return;

		GameObject gObj = m_DeckPlayer.CreateMainObject(heroCard,
													new Vector3(_Stage.m_HomePosition, -210, 500),
													true,
													null);

		if( null == gObj ) return;

		BaseData data = gObj.GetComponent<BaseData>();
		if( data && data._HpBar )
			data._HpBar.ShowFrame ( true );

		// 프리팹의 캐릭터가 컴포넌트가 없으므로 제어하기위한 컨트롤러 추가
		gObj.AddComponent<HeroController>();
		
		// _MainHero is assigned only when the HUD exists; the wave-end, wave-start and voice code
		// read the hero from GameManager.
		if( _HUD )
		{
			BaseAction action = gObj.GetComponent<BaseAction>();
			_HUD.SetHero( action );
			_HUD.SetIcon( heroCard.m_Icon );

			GameManager._MainHero = action;
		}
	}

	void InitHomeBase()
	{
		CardTableRow tempCard = TableManager._CARD.GetRow(_Stage.m_HomeBaseCardID);
		if(tempCard==null) return;

		// The enchant is written on the Clone() result, not on the row GetRow returned, so the
		// base level follows the user level, e.g. user level 7 gives m_Enchant 7.
		CardTableRow card = tempCard.Clone() as CardTableRow;
		if( null == card || null == m_DeckPlayer ) return;

		card.m_Enchant = M2Web_User._Level;
		GameObject gObj = m_DeckPlayer.CreateMainObject(card,
													new Vector3(_Stage.m_HomePosition, -170, -200), false, null);

		if( null == gObj ) return;

		BaseData data = gObj.GetComponent<BaseData>();
		if( null == data )
			return;

		data._IsHome = true;
		GameManager.SetHomeBase(data);
	}

	/// <summary>
	/// Also called from CorWaveStartAnimation for each new wave, which creates the enemy base
	/// again.
	/// </summary>
	void InitAIBase()
	{
		CardTableRow tempCard = TableManager._CARD.GetRow(_Stage.m_EnemyBaseCardID);
		if(tempCard==null) return;

		CardTableRow card = tempCard.Clone() as CardTableRow;
		if( null == card || null == m_DeckAI ) return;

		GameObject gObj = m_DeckAI.CreateMainObject(card,
													new Vector3(_Stage.m_EnemyPosition, -170, -200),false, null);

		if( null == gObj ) return;

		BaseData data = gObj.GetComponent<BaseData>();
		if( null == data )
			return;

		GameManager.SetEnemyBase(data);
		data._IsHome = true;
		data._IsBoss = false;
	}

	int GetWaveGroup()
	{
		return _Stage.m_BattleWaveGroup;
	}

	void InitWave()
	{
		int startWave = 0;
		int nMaxWave = GetWaveGroup();

		GameManager._StartWave = startWave;
		GameManager._LastWave = startWave;
		// _MaxWave is the number of waves in the stage group; WebWaveClearSuccess copies it into
		// _LastWave on the final clear.
		GameManager._MaxWave = BattleWaveManager.GetWaveCount(nMaxWave);

		waveManager.SetWave( nMaxWave,startWave, M2Web_Battle._PlayBattleLevel);
	}

	void InitStageMap()
	{
		// If loading or instantiating the prefab fails, m_MapSystem stays unset.
		string path = "Prefabs/Stage/" + _Stage.m_MapResource;
		UnityEngine.Object	resource = UnityEngine.Resources.Load(path);
		if( null == resource ) return;

		UITownMain.MAP_PATH = path;
		GameObject obj = Instantiate(resource) as GameObject;
		if( null == obj ) return;
		
		m_MapSystem = obj.GetComponent<MapSystem>();
		if( m_MapSystem )
		{
			// m_CameraLimit holds two numbers joined by a slash and is parsed with the invariant
			// culture, e.g. "-300.5/1200" gives limits -300.5 and 1200. A part that fails to parse
			// becomes 0, and any other number of parts leaves the limits unchanged.
			string[] terms = _Stage.m_CameraLimit.Split('/');
			if( terms.Length == 2 )
			{
				float[] limits = new float[ 2 ];
				float.TryParse( terms[ 0 ], NumberStyles.Float, CultureInfo.InvariantCulture, out limits[ 0 ] );
				float.TryParse( terms[ 1 ], NumberStyles.Float, CultureInfo.InvariantCulture, out limits[ 1 ] );

				m_MapSystem.SetLimit( limits[ 0 ], limits[ 1 ] );
			}
		}
	}

	/// <summary>
	/// Window choice saved on close and applied when the next wave starts: a percentage of max soul
	/// and buffs for the main hero.
	/// </summary>
	UIWindowWaveClear.CInfo m_SelectInfo = null;

	bool m_bReward;
	M2Web_Battle.CRewardData m_RewardData;
	HeroController.eTurn m_LastHeroTurn;
	/// <summary>
	/// Handles the server reply to a wave clear. It first adds coin, experience and cards to the
	/// totals, then either ends the stage in VICTORY or sets up the wave given by reward._NextWave.
	/// </summary>
	void WebWaveClearSuccess(M2Web_Battle.CRewardData reward)
	{
		m_RewardData = reward;
		GameManager._GetCoin += reward._Coin;
		GameManager._GetExp  += reward._Exp;
		foreach(WebCardData card in reward._Card)
		{
			GameManager._GetCard.Add (card._TableIndex);
		}
		_HUD.barTop.UpdateExp();
		_HUD.barTop.UpdateLevel();
		m_bReward = reward._NewAchieve;

		if (reward._Clear) { // 게임 승리처리. - 모든 웨이브 클리어.

			if(reward._Warning)
			{
				UIBossNoti.Show();
			}

			// Sets _LastWave to the final wave before the switch to VICTORY.
			GameManager._LastWave = GameManager._MaxWave;

			// 뮤직을 멈추고
			BattleWaveManager.Pause (true);

			// 게임 승리 이벤트 날림.
			GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
		} else { // 다음 스테이지 시작.

			GameManager._LastWave = reward._NextWave;
			
			//죠이 타이머 조정
			DEFINE.Find<UIPlayerDeck>().ReadyCoolTime();
			// 다음 레벨을 준비한다.
			waveManager.SetWave (GetWaveGroup (), GameManager._LastWave, M2Web_Battle._PlayBattleLevel );

			// 웨이브 스타트
			BattleWaveManager.eMonsterWaveResult mwr = waveManager.StartNextMonsterWave ();
			// The fade and start animation run only when the manager reports a next wave; only
			// CorWaveStartAnimation unpauses the wave manager on this path.
			if (mwr == BattleWaveManager.eMonsterWaveResult.MWR_NEXT) {
				if (objWaveFade) {
					objWaveFade.animation.Stop();
					objWaveFade.animation.Play();
				}

				StartCoroutine (CorWaveStartAnimation (reward._Warning));

			}


			// =============
			if (m_SelectInfo != null) {
				// Soul is refilled as a percentage of its maximum, e.g. _MaxSoul 200 and _PerSoul
				// 25 give 200 * 25 * 0.01 = 50.
				m_DeckPlayer._Soul =  m_DeckPlayer._MaxSoul * m_SelectInfo._PerSoul * 0.01f;
			
				foreach (var i in m_SelectInfo._BuffList) {
					GameManager._MainHero.TakeBuff(null,i);
				}
			}
		}

		// Time stays paused under the LEVEL_UP_MESSAGE key until the popup closes;
		// EventLevelUpMessageBoxClose then releases the same key.
		if (reward._LevelUpMessage != null && reward._LevelUpMessage != string.Empty) {
			TimeManager.TimePause("LEVEL_UP_MESSAGE", true);

			UIMessagePopup.ShowMessageBox(string.Empty,
			                              reward._LevelUpMessage,
			                              UIMessagePopup.eBoxType.OK,
			                              EventLevelUpMessageBoxClose);
		}
		
		PlayHeroVoice();

	}

	void EventLevelUpMessageBoxClose(bool tf)
	{
		TimeManager.TimePause("LEVEL_UP_MESSAGE", false);
	}

	/// <summary>
	/// 웨이브 시작 애니관련 함수.
	/// </summary>
	/// <returns>The wave start animation.</returns>
	IEnumerator CorWaveStartAnimation(bool warning)
	{
		yield return new WaitForSeconds(0.5f);

		if(warning)
		{
			UIBossNoti.Show();
		}
		if(objWaveStart)
		{
			objWaveStart.animation.Stop();
			objWaveStart.animation.Play();
		}
		
		// Both unit lists are copied with ToArray before any state changes, so each loop runs on a
		// fixed set. Only player-side units that are neither heroes nor the home base are sent
		// back with State_Return.
		BaseAction[] unit = BaseAction._TARGET_LIST.ToArray();
		foreach(BaseAction iter in unit)
		{
			if( iter._Data._IsHero) continue;
			if( iter._CardIndex == _Stage.m_HomeBaseCardID) continue;
			if( iter._Data._Alliance != m_DeckPlayer._Alliance ) continue;
			
			iter._StateMachine.ChangeState(State_Return.New());
		}

		BaseAction[] nontarget = BaseAction._NON_TARGET_LIST.ToArray();
		foreach(BaseAction iter in nontarget)
		{
			if( iter._Data._IsHero) continue;
			if( iter._CardIndex == _Stage.m_HomeBaseCardID) continue;
			if( iter._Data._Alliance != m_DeckPlayer._Alliance ) continue;
			
			iter._StateMachine.ChangeState(State_Return.New());
		}

		// 주인공 위치 초기화 및 죽어있었다면 부활
		BaseAction mainHero = GameManager._MainHero;
		if (mainHero) {

			//죽었는지 상태를 검사하여 부활 시킨다.
			if(mainHero._Data._IsDead)
			{
				mainHero.OnRevival();
			}
			
			// The hero goes back to its start position with full HP, after being revived if it had
			// died.
			mainHero._Pos				= mainHero._StartPosition;
			mainHero._Data._HP			= mainHero._Data._MaxHP;
			mainHero.m_bReadyattack		= false;

			// If the hero was attacking when the wave ended, the controller is stopped, restarted
			// in attack movement and its button state restored.
			if (m_LastHeroTurn == HeroController.eTurn.ATTACK &&
			    mainHero._Controller) {
				mainHero._Controller.MoveStop();
				mainHero._Controller.MoveAttack();
				mainHero._Controller.UpdateButtonState (m_LastHeroTurn);
			}

			InitAIBase();
		}

		// Camera follow, stopped at wave end, resumes from the home position, and the wave manager
		// is unpaused last.
		m_MapSystem.SetCameraPosition(_Stage.m_HomePosition);
		m_MapSystem.StartFollow();
		
		BattleWaveManager.Pause(false);
	}

	/// <summary>
	/// Looks up the hero's card, then its illustration row, and plays that row's voice; a missing
	/// hero or row skips the voice.
	/// </summary>
	void PlayHeroVoice() {
		if (null == GameManager._MainHero)
			return;

		// 플레이어의 카드 데이터를 받는다
		CardTableRow card =  TableManager._CARD.GetRow( GameManager._MainHero._CardIndex );
		if( card == null )
			return;

		// 일러스트 정보에 음성값을 가져온다
		illustTableRow illust =  TableManager._ILLUST.GetRow( card.m_illustTable );
		if( illust==null ) return;

		StartCoroutine( CorPlayHeroVoice( illust.m_Voice ) );
	}
	
	/// <summary>
	/// The voice waits until loading finishes, whether it was queued from Start or after a wave
	/// clear.
	/// </summary>
	IEnumerator CorPlayHeroVoice( string voice )
	{
		while(UILoading._IsLoading)
			yield return null;

		M2Sound.Play( voice );
	}
}
