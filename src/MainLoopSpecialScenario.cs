/*
 * Runs one special-scenario battle scene from a static stage row. SetStage picks the row, or Awake
 * falls back to a default one, and that row drives setup of both decks, the main hero, waves, map
 * and bases. Start is a coroutine that waits on the loading screen before spawning the bases and
 * showing the stage's begin event. Victory and defeat come from the stage's terms, checked in
 * Update for time limits and in the unit-death and wave-end handlers, and reach the end handlers
 * through GameManager's state-change event. A cleared stage is reported to the server, and the
 * success callback shows the reward box and result window.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;



public class MainLoopSpecialScenario : MonoBehaviour
{

	public Hud _HUD;

	public BattleWaveManager waveManager;	

	public UIButton txtLimitTime;

	DeckPlayer m_DeckPlayer;
	DeckAI m_DeckAI;
	MapSystem m_MapSystem;
	int m_nHeroCardID;

	/// <summary>
	/// Static, so it keeps its value across scene loads; SetStage sets it before this scene runs.
	/// </summary>
	public static SpecialScenarioStageTableRow _Stage;

	public UIWindowSpecialScenarioResult wndResult;
	public UIWindowResult_special_Box wndBox;
	/// <summary>
	/// Kept from SetStage and sent back with the clear request.
	/// </summary>
	protected static int _OpenID;

	private string msg = string.Empty;

	public static DEFINE.eVictoryTerms _VictoryTerms
	{
		get { return (DEFINE.eVictoryTerms)_Stage.m_VictoryTerms; }
	}

	public static DEFINE.eDefeatTerms _DefeatTerms
	{
		get { return (DEFINE.eDefeatTerms)_Stage.m_DefeatTerms; }
	}

	/// <summary>
	/// Returns false when the table has no row for idx; _Stage is then null, and Awake substitutes
	/// row 1001.
	/// </summary>
	public static bool SetStage(int openid, int idx)
	{
		_OpenID = openid;
		_Stage = TableManager._SPECIAL_SCENARIO.GetRow(idx);
		return (null != _Stage);
	}

	void Awake()
	{
		BaseAction.CLEAR();

		m_DeckPlayer = DEFINE.Find<DeckPlayer>();
		m_DeckAI = DEFINE.Find<DeckAI>();

		if(_Stage == null)
		{
			_Stage = TableManager._SPECIAL_SCENARIO.GetRow(1001);
		}
		
		GameManager._StageName = M2String.To(_Stage.m_StageName);
		GameManager._GameMode = GameManager.eGameMode.SCENARIO;
		GameManager.SetDeadLine(_Stage.m_DeadLine);
		GameManager.ResetGameData();
	}

	IEnumerator Start()
	{
		_HUD.barTop.SetMode(UITopBar.eMode.SCENARIO);
		// Setup order matters: InitStageMap must set m_MapSystem before the camera is positioned
		// below.
		InitPlayerDeck(ref m_DeckPlayer);
		InitAIDeck();
		InitPlayerHero();
		InitWave();
		InitStageMap();
		ObjectLoading();
		

		// Still 0 when InitPlayerHero returned before storing a hero id; the player's hero card
		// then stands in for the HERO_DEAD check.
		if (m_nHeroCardID == 0)
			m_nHeroCardID = WebCardData._HeroCard._TableIndex;

		GameManager.ChangeGameState(GameManager.eGameState.READY);

		AbilityManager.Init();

		UIWindowPause.HideWindow();
		wndResult.HideWindow();

		_HUD.barTop.SetTitle(M2String.To(_Stage.m_GameText));
		_HUD.barTop.SetRank(0);

		if ((bool)txtLimitTime)
		{
			txtLimitTime.Text = string.Empty;
			// The countdown label stays visible only when either the victory or the defeat term is
			// TIME_LIMIT.
			txtLimitTime.Hide(!(_VictoryTerms == DEFINE.eVictoryTerms.TIME_LIMIT ||
				_DefeatTerms == DEFINE.eDefeatTerms.TIME_LIMIT));
		}

		m_MapSystem.SetCameraPosition(_Stage.m_HomePosition);

		// Bases are spawned only once the loading screen reaches WAIT_FADE_IN, and the begin event
		// opens only after loading has fully ended.
		while (UILoading._LoadingState != UILoading.eState.WAIT_FADE_IN)
		{
			yield return null;
		}

		InitHomeBase();
		InitAIBase();

		while (UILoading._IsLoading)
		{
			yield return null;
		}


		UIEventBox.Show(_Stage.m_BeginEvent, true, EventBeginClose);
	}

	/// <summary>
	/// Runs when the begin event box closes and starts play: music, INPLAY state, the first wave,
	/// then waves unpaused.
	/// </summary>
	void EventBeginClose()
	{
		M2Sound.Play(_Stage.m_BGM);
		
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);
		
		waveManager.StartNextMonsterWave();
		BattleWaveManager.Pause(false);
	}

	void ObjectLoading()
	{
		// Preloads resources for each non-null card in the player's deck.
		System.Collections.Generic.List<WebCardData> deck = WebCardData.DeckList();

		foreach ( WebCardData curCard in deck ) 
		{
			if(curCard == null)
				continue;
			GameManager.ResourceLoad(TableManager._CARD.GetRow(curCard._TableIndex), 3);
		}

	}

	void Update()
	{
		// Time-limit terms are checked every frame; with victory value 180, an elapsed time of
		// 180.0 or more requests VICTORY.
		GameManager.UpdateGameTime();

		switch (_VictoryTerms)
		{
		case DEFINE.eVictoryTerms.TIME_LIMIT:
			UpdateTime();
			if (_Stage.m_VictoryValue <= GameManager._ElapsedTime)
				GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
			break;
		}

		switch (_DefeatTerms)
		{
		case DEFINE.eDefeatTerms.TIME_LIMIT:
			UpdateTime();
			if (_Stage.m_DefeatValue <= GameManager._ElapsedTime)
				GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
			break;
		}
	}

	void UpdateTime()
	{
		if ((bool)txtLimitTime)
		{
			// The countdown always uses the defeat value; the cast truncates before integer
			// division. Defeat value 185 at elapsed 60.4 leaves 124.6, so 124 gives m=2, s=4 and
			// "2:04"; time past the limit shows "0:00".
			int m = (int)Mathf.Max(0f, _Stage.m_DefeatValue - GameManager._ElapsedTime) / 60;
			int s = (int)Mathf.Max(0f, _Stage.m_DefeatValue - GameManager._ElapsedTime) % 60;
			txtLimitTime.Text = "" + m + ":" + s.ToString("d2");

			// In the last ten seconds the label pulses using the fractional part of
			// ArenaWaveManager's remaining time; f=0.25 gives (1, 0.5, 0.5), fading from white
			// toward red as f nears 0.5.
			if (m == 0 && s <= 10)
			{
				float f = ArenaWaveManager._LimitTime.remain - (int)ArenaWaveManager._LimitTime.remain;
				if (0.5f < f)
					txtLimitTime.spriteText.SetColor(new Color(1f, f * 2f, f * 2f));
				else
					txtLimitTime.spriteText.SetColor(new Color(1f, 1f - f * 2f, 1f - f * 2f));
			}
			else
			{
				txtLimitTime.spriteText.SetColor(Color.white);
			}
		}
	}

	void OnEnable()
	{
		// Each static event subscribed here is removed in OnDisable, so a disabled or destroyed
		// scene object stays off those events.
		BattleWaveManager._EventMonsterWaveEnd += EventMonsterWaveEnd;
		BaseAction._EventBeginDead += EventDeadUnit;
		GameManager._EventGameStateChanged += EventGameStateChanged;
		M2Web_Scenario.WebSpecialClear._EventSuccess += WebStageClearSuccess;
		UICardBase._EventPlayCard += EventSummon;
	}

	void OnDisable()
	{
		BattleWaveManager._EventMonsterWaveEnd -= EventMonsterWaveEnd;
		BaseAction._EventBeginDead -= EventDeadUnit;
		GameManager._EventGameStateChanged -= EventGameStateChanged;
		M2Web_Scenario.WebSpecialClear._EventSuccess -= WebStageClearSuccess;
		UICardBase._EventPlayCard -= EventSummon;
	}



	GameObject objDragTutorial;

	/// <summary>
	/// Any played card removes the drag tutorial object if one exists.
	/// </summary>
	void EventSummon(int idx)
	{
		if (null != objDragTutorial)
			Destroy(objDragTutorial);
	}
	

	/// <summary>
	/// Hero deaths are counted first. A UNIT_KILL victory or UNIT_DEAD defeat matches the dying
	/// unit's card index against the stage value. Losing the home base is a defeat under any terms.
	/// </summary>
	public void EventDeadUnit(BaseAction act)
	{
		if (null == act)
			return;

		if (act._Data._IsHero)
			GameManager.IncreasHeroDeadCount();

		switch (_VictoryTerms)
		{
		case DEFINE.eVictoryTerms.UNIT_KILL:
			if (act._CardIndex == _Stage.m_VictoryValue)
			{
				GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
			}
			break;
		}

		switch (_DefeatTerms)
		{
		case DEFINE.eDefeatTerms.HERO_DEAD:
			// The hero id is the card actually spawned in InitPlayerHero, or the hero card when none
			// was stored.
			if (act._CardIndex == m_nHeroCardID)
				GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
			break;
		case DEFINE.eDefeatTerms.UNIT_DEAD:
			if (act._CardIndex == _Stage.m_DefeatValue)
				GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
			break;
		}

		if (act._CardIndex == _Stage.m_HomeBaseCardID)
		{
			GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
		}
	}

	/// <summary>
	/// Under WAVE_DEFENCE the first wave-end event means victory; the row and difficulty are
	/// ignored.
	/// </summary>
	void EventMonsterWaveEnd(BattleWaveTableRow tb, int difficult)
	{
		switch (_VictoryTerms)
		{
		case DEFINE.eVictoryTerms.WAVE_DEFENCE:
			GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
			break;
		}
	}

	void StopUnit(DEFINE.eAlliance alliance)
	{
		// Iterates over a snapshot, so changes to the list during the loop cannot break
		// enumeration.
		BaseAction[] copy = BaseAction._TARGET_LIST.ToArray();

		foreach (BaseAction iter in copy)
		{
			// Every unit, dead or alive, is paused; living units of the given alliance get the
			// clear state, all others the defeat state.
			iter._StateMachine.Play(false);

			if (true == iter._StateMachine.IsState(State_Dead._Name))
				continue;

			if (iter._Data._Alliance == alliance)
				iter._StateMachine.ChangeState(State_Clear.instance);
			else
				iter._StateMachine.ChangeState(State_Defeat.instance);
		}
	}

	void EventEndClearClose()
	{
		// The server's success reply arrives in WebStageClearSuccess.
		M2Web.SendData(new M2Web_Scenario.WebSpecialClear(_OpenID,_Stage.m_UniqueIndex),true);
	}

	void GameVictory()
	{
		// Returns when GameManager already reports DEFEAT.
		if (GameManager._GameState == GameManager.eGameState.DEFEAT)
		{
			return;
		}

		BattleWaveManager.Pause(true);
		// The player deck is LEFT, so a win puts player units in the clear state. The end
		// animation then shows the end event, whose closing sends the clear request.
		StopUnit(DEFINE.eAlliance.LEFT);
		GameEndAnimation aniObj = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if ((bool)aniObj)
		{
			aniObj.Play(EventAniTimeGameClear);
		}
	}

	void EventAniTimeGameClear()
	{
		UIEventBox.Show(_Stage.m_EndEvent, true, EventEndClearClose);
	}
	void WebStageStageStart(){
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);
	}

	void WebStageClearSuccess(M2Web_Scenario.WebSpecialClear.CResult result)
	{
		wndBox.Show(result);
		wndResult.ShowWindow(_Stage,result);
		M2Sound.Play("FX_PRC01_Win");
	}

	void GameDefeat()
	{
		// Returns when GameManager already reports VICTORY.
		if (GameManager._GameState == GameManager.eGameState.VICTORY)
		{
			return;
		}
		BattleWaveManager.Pause(true);
		// Here RIGHT, the AI side, clears and the player's units take the defeat state.
		StopUnit(DEFINE.eAlliance.RIGHT);
		M2Sound.Play("FX_PRC02_Loss");

		GameEndAnimation aniObj = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if ((bool)aniObj)
		{
			aniObj.Play(EventAniTimeGameDefeat);
		}
	}

	void EventAniTimeGameDefeat()
	{
		wndResult.ShowFail(_Stage); 
	}
	void GameGiveUp()
	{
		if (GameManager._GameState == GameManager.eGameState.VICTORY)
		{
			return;
		}

		BattleWaveManager.Pause(true);

		StopUnit(DEFINE.eAlliance.RIGHT);

		// Unlike defeat, giving up shows the fail window at once, without the end animation.
		wndResult.ShowFail(_Stage);
		M2Sound.Play("FX_PRC02_Loss");
	}

	void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr)
	{
		// Repeated changes to the same state are ignored, so each end handler runs once per
		// transition.
		if (prev == curr)
			return;

		switch (curr)
		{
		case GameManager.eGameState.VICTORY:
			GameVictory();
			break;
		case GameManager.eGameState.DEFEAT:
			GameDefeat();
			break;
		case GameManager.eGameState.GIVE_UP:
			GameGiveUp();
			break;
		}
	}

	void InitPlayerDeck(ref DeckPlayer deck)
	{
		if (null == deck)
			return;

		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		// "-1" leaves the deck empty; any other value except "0" is a slash-separated id list; "0"
		// uses the player's own deck. "101/102/x" yields [101, 102, 0], since failed parses add 0.
		if (_Stage.m_PlayerCards == "-1")
		{
		}
		else if (_Stage.m_PlayerCards != "0")
		{
			string[] strCards = _Stage.m_PlayerCards.Split('/');
			foreach (string strIdx in strCards)
			{
				int nIdx = 0;
				int.TryParse(strIdx, out nIdx);
				list.Add(nIdx);
			}
		}
		else
		{
			System.Collections.Generic.List<WebCardData> deck_list = WebCardData.DeckList();

            foreach ( WebCardData curCard in deck_list )
			{
				if(curCard == null)
					continue;

				list.Add(curCard._TableIndex);
			}
		}
		deck.Initialize(DEFINE.eAlliance.LEFT, 
			ItemManager.GetEquipItem(true), _Stage.m_HomePosition, list.ToArray());
	}

	void InitAIDeck()
	{
		if (null == m_DeckAI)
			return;

		// The AI deck holds 20 copies of card 100.
		int[] list = new int[20];
		for (int i = 0; i < list.Length; ++i)
			list[i] = 100;

		m_DeckAI.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), _Stage.m_WavePosition, list);
	}

	//Main Hero
	void InitPlayerHero()
	{
		// The hero falls back from the stage's main hero, to the player's hero card, to row 6601;
		// its id is stored only when a row and the player deck exist.
		CardTableRow tb = TableManager._CARD.GetRow(_Stage.m_MainHeroCard);

		if (_Stage.m_MainHeroCard == 0 || tb == null)
		{
			tb = TableManager._CARD.GetRow((WebCardData._HeroCard._TableIndex));
		}

		if (tb == null)
		{
			tb = TableManager._CARD.GetRow(6601);
		}

		if (tb == null ||
			null == m_DeckPlayer)
			return;

		m_nHeroCardID = tb.m_UniqueIndex;

		GameObject objMainHero = m_DeckPlayer.CreateMainObject(tb, new Vector3(_Stage.m_HomePosition,-210,500),true);
		if (null == objMainHero)
			return;

		BaseData data = objMainHero.GetComponent<BaseData>();
		if (data && data._HpBar)
		{
			data._HpBar.ShowFrame(true);
		}
		objMainHero.AddComponent<HeroController>();

		// The HUD link and GameManager._MainHero are set only when a HUD is assigned.
		if ((bool)_HUD)
		{
			BaseAction obj = objMainHero.GetComponent<BaseAction>();
			_HUD.SetHero(obj);
            _HUD.SetIcon(tb.m_Icon);
            GameManager._MainHero = obj;
		}
	}

	void InitHomeBase()
	{
		CardTableRow tbSrc = TableManager._CARD.GetRow(_Stage.m_HomeBaseCardID);
		if (tbSrc == null)
			return;

		// The level is written to a clone, leaving the row returned by the table unchanged.
		CardTableRow tb = tbSrc.Clone() as CardTableRow;
		if (tb == null ||
			null == m_DeckPlayer)
				return;

		tb.m_Enchant = M2Web_User._Level;

		GameObject obj = m_DeckPlayer.CreateMainObject(tb, new Vector3(_Stage.m_HomePosition, -170, -200),false);

		if (null == obj)
			return;
		BaseData data = obj.GetComponent<BaseData>();
		if (null == data)
			return;

		// On protected-target tutorial stages an arrow effect marks the home base.
		if (TutorialManager.IsProtetedTargetTutorialStage(_Stage.m_UniqueIndex))
		{
			M2Effect.Play("ef_select_arrow01",obj.GetComponent<BaseAction>());
		}
		data._IsHome = true;
		GameManager.SetHomeBase(data);
	}

	void InitAIBase()
	{
		// Unlike the home base, the enemy base uses the table row as is, with no clone or level.
		CardTableRow tb = TableManager._CARD.GetRow(_Stage.m_EnemyBaseCardID);
		if (tb == null ||
			null == m_DeckAI)
				return;

		GameObject obj = m_DeckAI.CreateMainObject(tb, new Vector3(_Stage.m_WavePosition, -170, -200),false);

		if (null == obj)
			return;

		BaseData data = obj.GetComponent<BaseData>();
		if (null == data)
			return;

		data._IsHome = true;
		GameManager.SetEnemyBase(data);
	}

	void InitWave()
	{
		waveManager.SetWave_Special(_Stage.m_WaveGroup);
	}

	void InitStageMap()
	{
		// The path is recorded in UITownMain.MAP_PATH only after the prefab loads.
		string path = SB.Str("Prefabs/Stage/", _Stage.m_MapResource);
		Object objLoad = Resources.Load(path);
		if (null == objLoad)
			return;

		UITownMain.MAP_PATH = path;

		GameObject obj = Instantiate(objLoad) as GameObject;
		if (null == obj)
			return;

		m_MapSystem = obj.GetComponent<MapSystem>();
		if ((bool)m_MapSystem)
		{
			// Expects "min/max" parsed with the invariant culture, so "-500/1200" gives
			// SetLimit(-500, 1200). Any other part count skips SetLimit, and an unparsable part
			// becomes 0.
			string[] limit = _Stage.m_CameraLimit.Split('/');
			if (2 == limit.Length)
			{
				float[] f = new float[2];
				float.TryParse(limit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f[0]);
				float.TryParse(limit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f[1]);
				m_MapSystem.SetLimit(f[0], f[1]);
			}
		}
	}
}
