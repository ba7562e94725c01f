/*
 * Runs one arena match scene. Awake resolves the decks and wave manager, uses stage row 1 when no
 * stage was chosen, and resets game data. The Start coroutine builds the map, loads card
 * resources, sets up both decks and the hero, waits on the loading screen, places the home base,
 * then starts the first wave and enters INPLAY. From then on static events drive the match: wave
 * changes shift positions and limits leftward by rank, unit deaths advance waves or end the game,
 * and end states send the end request that opens the result window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class MainLoopArenaStage : MonoBehaviour
{
	public Hud _HUD;

	private DeckPlayer m_DeckPlayer;
	private DeckAI m_DeckAI;
	private MapSystem m_MapSystem;

	/// <summary>
	/// Static, so a value set before the scene loads survives into Awake; when it is still null,
	/// Awake falls back to table row 1.
	/// </summary>
	public static ArenaStageTableRow _Stage;
	protected ArenaWaveManager		_WaveManager;
	protected float					m_fHomePosition;

	private BaseAction m_HomeBase;
	/// <summary>
	/// Card indices of the current boss wave's key monsters; a death of any of them advances the
	/// wave.
	/// </summary>
	private HashSet<int> m_KeyBoss = new  HashSet<int>();

	private void Awake()
	{
		m_DeckPlayer = DEFINE.Find<DeckPlayer>();
		m_DeckAI = DEFINE.Find<DeckAI>();
		_WaveManager = DEFINE.Find<ArenaWaveManager>();

		if(null == _Stage) {
			_Stage = TableManager._ARENA_STAGE.GetRow(1);
		}

		GameManager._StageName = String.Empty;
		GameManager._GameMode = GameManager.eGameMode.ARENA;

		// Sets the dead line from the stage's raw string; each wave change later replaces it with
		// offset values.
		GameManager.SetDeadLine(_Stage.m_DeadLine);
		GameManager.ResetGameData();
		BaseAction.CLEAR();
	}

	private IEnumerator Start()
	{
		_HUD.barTop.SetMode(UITopBar.eMode.ARENA);

		InitStageMap();
		ObjectLoading();

		GameManager.ChangeGameState(GameManager.eGameState.READY);

		AbilityManager.Init();
		UIWindowPause.HideWindow();
		UIWindowAreanResult.HideWindow();

		InitPlayerDeck(ref m_DeckPlayer);
		InitAIDeck();

		InitPlayerHero();
		_HUD.barTop.SetTitle(GameManager._StageName);

		// The home base and camera are placed only once the loading screen reaches WAIT_FADE_IN.
		while(UILoading._LoadingState != UILoading.eState.WAIT_FADE_IN) {
			yield return null;
		}

		InitHomeBase();
		m_MapSystem.SetCameraPosition(m_HomeBase._PosX);

		// The first wave and the INPLAY state wait until loading has fully finished.
		while(UILoading._IsLoading) {
			yield return null;
		}

		_WaveManager.NextWave();
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);


		// play game bgm
		M2Sound.Play(_Stage.m_BGM);
		M2SDK.Tracking("first_rankmode_enter", string.Empty, true);
		M2SDK.Tracking("rankmode_enter", string.Empty, false);
	}

	private void ObjectLoading()
	{
		var listDeck = WebCardData.DeckList();
		foreach(var item in listDeck) {
			if(item == null) {
				continue;
			}
			// Each non-null card in the player's deck is preloaded, always with the argument 3.
			GameManager.ResourceLoad(TableManager._CARD.GetRow(item._TableIndex), 3);
		}
	}

	private void Update()
	{
		GameManager.UpdateGameTime();
	}

	private void OnEnable()
	{
		// Every handler added here is removed in OnDisable, so static events never reach a
		// disabled stage.
		GameManager._EventGameStateChanged += EventGameStateChanged;
		BaseAction._EventBeginDead += EventDeadUnit;
		ArenaWaveManager._EventChangeRank += EventArenaWaveChanged;
		ArenaWaveManager._EventEndWave += EventEndWave;

		M2Web_Arena.WebEndArena._EventSuccess += WebEndArenaSuccess;
	}

	private void OnDisable()
	{
		GameManager._EventGameStateChanged -= EventGameStateChanged;
		BaseAction._EventBeginDead -= EventDeadUnit;
		ArenaWaveManager._EventEndWave -= EventEndWave;
		ArenaWaveManager._EventChangeRank -= EventArenaWaveChanged;

		M2Web_Arena.WebEndArena._EventSuccess -= WebEndArenaSuccess;
	}

	private void EventArenaWaveChanged(Int32 rank, ArenaWaveManagerTableRow next_wave)
	{
		_HUD.barTop.SetArenaWave(rank);
		if(next_wave != null) {
			// Type 1 marks a boss wave: its key monster list is split on '/' and entries that are
			// not integers are skipped. Any other type spawns an enemy base at rank minus one.
			if(next_wave.m_Type == 1) {
				m_KeyBoss.Clear();
				var ids = next_wave.m_KeyMonster.Split('/');
				foreach(var id in ids) {
					Int32 convert = 0;
					if(Int32.TryParse(id, out convert)) {
						m_KeyBoss.Add(convert);
					}
				}
			}
			else {
				InitAIBase(rank-1);
			}
		}
		
		// Each rank shifts the layout 600 units left; rank 3 gives an offset of 1200, so a home
		// position of 1000 becomes -200. Rank 1 leaves it unchanged.
		float offest = 600 * (rank-1);
		m_HomeBase._PosX		= _Stage.m_HomePosition - offest;
		m_DeckPlayer._SummonPosition = _Stage.m_HomePosition - offest;
		
		var pos = GameManager._MainHero._StartPosition;
		pos.x = (_Stage.m_HomePosition - offest);
		GameManager._MainHero._StartPosition = pos;

		// A hero already past the new home position is pulled back to it.
		if(GameManager._MainHero._PosX > m_HomeBase._PosX) {
			GameManager._MainHero._PosX = m_HomeBase._PosX;
		}
		var arrDeadLine = _Stage.m_DeadLine.Split('/');
		var deadLine = new int[arrDeadLine.Length];
		for(var i =0; i < arrDeadLine.Length; ++i) {
			// An entry that fails to parse stays 0.
			int.TryParse(arrDeadLine[i], out deadLine[i]);
		}
		// Only the first two values are used; with fewer than two, the previous dead line is kept.
		if(deadLine.Length >= 2) {
			GameManager.SetDeadLine(deadLine[0] - offest, deadLine[1] - offest);
		}
		var arrLimit = _Stage.m_CameraLimit.Split('/');
		var limits = new int[arrLimit.Length];
		for(var i =0; i < arrLimit.Length; ++i) {
			int.TryParse(arrLimit[i], out limits[i]);
		}
		if(limits.Length >= 2) {
			m_MapSystem.SetLimit(limits[0] - offest, limits[1] - offest);
		}

		// Moves every left-alliance unit after the layout shift.
		BaseAction.MOVE_ALL(DEFINE.eAlliance.LEFT);
	}

	private void EventEndWave()
	{
		GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
	}

	public void EventDeadUnit(BaseAction act)
	{
		if(null == act) {
			return;
		}

		// Hero deaths are counted in any state, but base and boss deaths only matter while INPLAY.
		if(act._Data._IsHero) {
			GameManager.IncreasHeroDeadCount();
		}

		if(GameManager._GameState == GameManager.eGameState.INPLAY) {
			// Losing the home base ends the match, while losing the enemy base or a key monster
			// moves on to the next wave.
			if(act._CardIndex == _Stage.m_HomeBaseCardID) {
				GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
			}
			else if(act._CardIndex == _Stage.m_EnemyBaseCardID) {
				_WaveManager.NextWave();
			}
			else if(m_KeyBoss.Contains(act._CardIndex)) {
				_WaveManager.NextWave();
				M2SDK.Tracking("first_rankmode_clear", ArenaWaveManager._Rank.ToString(), true);
				M2SDK.Tracking("rankmode_boss_clear", ArenaWaveManager._Rank.ToString(), false);
			}
		}
	}

	private void EventEndClearClose()
	{
		M2Sound.Play("FX_PRC01_Win");
	}

	private void GameDefeat()
	{
		// A defeat arriving after victory is ignored.
		if(GameManager._GameState == GameManager.eGameState.VICTORY) {
			return;
		}
		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT, false);

		GameEndAnimation anim = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		// Without a GameEndAnimation in the scene, the end request is not sent on defeat.
		if(anim) {
			anim.Play(EventAnimationResult);
		}
	}

	private void EventAnimationResult()
	{
		// The result window opens only when this request succeeds, through WebEndArenaSuccess.
		M2Web.SendData(new M2Web_Arena.WebEndArena(), true);
	}

	private void WebEndArenaSuccess(M2Web_Arena.WebEndArena.CResult res)
	{
		UIWindowAreanResult.ShowWindow(res);
		M2Web_User.CheckWithFriendToAdd();
	}

	private void GameGiveUp()
	{
		if(GameManager._GameState == GameManager.eGameState.VICTORY) {
			return;
		}
		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT, false);
		EventAnimationResult();
	}

	private void GameVictory()
	{
		// Victory is ignored once the match was lost or given up.
		if(GameManager._GameState == GameManager.eGameState.DEFEAT ||
			GameManager._GameState == GameManager.eGameState.GIVE_UP) {
			return;
		}

		BaseAction.VOD_ALL(DEFINE.eAlliance.LEFT, false);
		EventAnimationResult();
	}

	private void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr)
	{
		if(GameManager.eGameState.DEFEAT == curr) {
			GameDefeat();
		}
		else if(GameManager.eGameState.GIVE_UP == curr) {
			GameGiveUp();
		}
		else if(GameManager.eGameState.VICTORY == curr) {
			GameVictory();
		}
	}

	/// <summary>
	/// Summons the given card at the stage's unshifted home position.
	/// </summary>
	private void EventHelpUnit(int id)
	{
		m_DeckPlayer.CreateMainObject(TableManager._CARD.GetRow(id), 
									new Vector3(_Stage.m_HomePosition, -210.0f, 500.0f), false, null);
	}

	private void InitPlayerDeck(ref DeckPlayer deck)
	{
		if(null == deck) {
			return;
		}

		List<int> lstDeck = new List<int>();

		var listDeck = WebCardData.DeckList();
		foreach(var item in listDeck){
			if(item == null){
				continue;
			}

			lstDeck.Add(item._TableIndex);
		}

		deck.Initialize(DEFINE.eAlliance.LEFT, ItemManager.GetEquipItem(true),
											_Stage.m_HomePosition, lstDeck.ToArray());
	}

	private void InitAIDeck()
	{
		if(null == m_DeckAI) {
			return;
		}

		m_DeckAI.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), 0.0f, new int[0]);
	}

	private void InitPlayerHero()
	{
		var heroCard = TableManager._CARD.GetRow(WebCardData._HeroCard._TableIndex);
		// Falls back to a fixed hero card when the player's hero card is not in the table.
		if(heroCard == null) {
			// default hero card table index
			heroCard = TableManager._CARD.GetRow(6601);
		}
		if( null == heroCard || null == m_DeckPlayer ) {
			return;
		}

		var gameObj = m_DeckPlayer.CreateMainObject(heroCard,
									new Vector3(_Stage.m_HomePosition - (ArenaWaveManager._Rank*600), -210.0f, 500.0f), true, null);
		if(null == gameObj) {
			return;
		}

		var data = gameObj.GetComponent<BaseData>(); 
		if(data && data._HpBar) {
			data._HpBar.ShowFrame(true);
		}

		gameObj.AddComponent<HeroController>();
		// _MainHero is assigned only when a HUD is set, and EventArenaWaveChanged reads it on each
		// wave change.
		if(_HUD) {
			var unit = gameObj.GetComponent<BaseAction>();
			_HUD.SetHero(unit);
			_HUD.SetIcon(heroCard.m_Icon);
			GameManager._MainHero = unit;
		}
	}

	private void InitHomeBase()
	{
		var baseCard = TableManager._CARD.GetRow(_Stage.m_HomeBaseCardID);
		if(null == baseCard) {
			return;
		}

		var clone = baseCard.Clone() as CardTableRow;
		if(null == clone || null == m_DeckPlayer) {
			return;
		}

		// The table row is cloned so the player level can be set as enchant without altering the
		// shared row.
		clone.m_Enchant = M2Web_User._Level;

		var gameObj = m_DeckPlayer.CreateMainObject(clone, 
									new Vector3(_Stage.m_HomePosition, -170.0f, -200.0f), false, null);
		if(null == gameObj) {
			return;
		}

		var data = gameObj.GetComponent<BaseData>();
		if(null == data) {
			return;
		}

		m_HomeBase			= gameObj.GetComponent<BaseAction>();
		data._IsHome = true;

		GameManager.SetHomeBase(data);
	}

	private void InitAIBase(Int32 rank)
	{
		var baseCard = TableManager._CARD.GetRow(_Stage.m_EnemyBaseCardID);
		if(null == baseCard) {
			return;
		}

		var clone = baseCard.Clone() as CardTableRow;
		if(null == clone || null == m_DeckAI) {
			return;
		}

		// The enemy base uses the rank it is given as its enchant and sits 600 units left of the
		// enemy position per rank.
		clone.m_Enchant = rank;

		var gameObj = m_DeckAI.CreateMainObject(clone, 
									new Vector3(_Stage.m_EnemyPosition - 600*rank, -170.0f, -200.0f), false, null);
		if(null == gameObj) {
			return;
		}

		var data = gameObj.GetComponent<BaseData>();
		if(null == data) {
			return;
		}

		GameManager.SetEnemyBase(data);
		data._IsHome = true;
	}

	private void InitStageMap()
	{
		var arrMap = _Stage.m_MapResources.Split('/');
		// Picks one map at random from the '/'-separated list; Random.Range with integers excludes
		// the upper bound.
		var strPath = "Prefabs/Stage/" + arrMap[UnityEngine.Random.Range(0, arrMap.Length)];
		
		var obj = Resources.Load(strPath);
		if(null == obj) {
			return;
		}

		// The path is recorded only after the prefab has loaded.
		UITownMain.MAP_PATH	= strPath;
		
		var gameObj = (GameObject)Instantiate(obj);
		if(null == gameObj) {
			return;
		}

		m_MapSystem = gameObj.GetComponent<MapSystem>();
		if(m_MapSystem) {
			var arrLimit = _Stage.m_CameraLimit.Split('/');
			// Limits apply only with exactly two values, parsed in invariant culture; a value that
			// fails to parse becomes 0.
			if(arrLimit.Length == 2) {
				var limits = new float[2];
				float.TryParse(arrLimit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out limits[0]);
				float.TryParse(arrLimit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out limits[1]);
				m_MapSystem.SetLimit(limits[0], limits[1]);
			}
		}
	}
}
