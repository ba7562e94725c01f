/*
 * Runs a boss battle scene. The static SetStage call stores the server's boss data, stage row and
 * deadline before the scene loads, and Awake falls back to a default row when none was set. Start
 * builds the map, decks, hero and waves, then waits for the loading screen. It then places both
 * bases and starts two self-restarting coroutines that report damage and pull the boss HP from the
 * server. Game state events stop those coroutines and run the victory, defeat or give-up path,
 * which reaches Result to send the final damage. The server's reply opens the result window, and
 * Update forces defeat when the deadline passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MainLoopBossStage : MonoBehaviour
{
	public Hud _HUD;

	/// <summary>
	/// Static, so the values set by SetStage before this scene loads are still there when Awake and
	/// Start read them.
	/// </summary>
	static public BossStageTableRow _Stage;

	DeckPlayer m_DeckPlayer;
	DeckAI m_DeckAI;
	MapSystem m_MapSystem;

	public GameObject objWaveStart;

	public UIButton txtLimitTime;

	static public WebBossData _BossData;
	static public System.DateTime _LimitTime;

	public UIWindowResult_boss windowResult;

	/// <summary>
	/// Returns false when the stage ID has no table row, but _BossData, _LimitTime and the
	/// multiplier are overwritten either way. For example, a _WarCount of 3 sets _BossMul to 0.3f.
	/// </summary>
	static public bool SetStage(WebBossData data)
	{
		_BossData = data;
		_Stage = TableManager._BOSS_STAGE.GetRow(_BossData._BossStageID);

		// 제한시간
		_LimitTime = System.DateTime.Now.AddSeconds(data._RemainTime);

		// 현재 공격하고있는 수치에 10% 붙임
		ActionUnits._BossMul = data._WarCount * 0.1f;

		return (null != _Stage);
	}

	void Awake()
	{
		m_DeckPlayer = DEFINE.Find<DeckPlayer>();
		m_DeckAI = DEFINE.Find<DeckAI>();

		// Covers the case where no valid stage was set: empty boss data, stage row 1000 and a
		// 3-second limit, so the timer in Update soon forces defeat.
		if (_Stage == null)
		{
			SetStage(WebBossData.Empty());
			_Stage = TableManager._BOSS_STAGE.GetRow(1000);
			_LimitTime = System.DateTime.Now.AddSeconds(3);
		}

		GameManager._StageName = M2String.To(_Stage.m_StageComment);

		GameManager._GameMode = GameManager.eGameMode.BATTLE;
		GameManager.SetDeadLine(_Stage.m_DeadLine);
		GameManager.ResetGameData();

		BaseAction.CLEAR();
	}

	IEnumerator Start()
	{
		// 헤더 설정
		_HUD.barTop.SetMode(UITopBar.eMode.BOSS);
		_HUD.barTop.SetRank(_BossData._Rank);
		_HUD.barTop.SetTitle(M2String.To(_Stage.m_StageName));

		// Assigns m_MapSystem, which the camera positioning later in Start relies on.
		InitStageMap();

		// 유닛 로딩
		ObjectLoading();

		// 로딩중 상태
		GameManager.ChangeGameState(GameManager.eGameState.READY);

		// 특기 초기화
		AbilityManager.Init();
		UIWindowPause.HideWindow();
		windowResult.Hide();

		// 플레이어 덱구성
		InitPlayerDeck(ref m_DeckPlayer);

		// AI 덱 구성
		InitAIDeck();

		// 주인공 캐릭터 등록
		InitPlayerHero();

		// 웨이브 구성
		InitWave();

		// 맵시스템 위치
		m_MapSystem.SetCameraPosition(_Stage.m_HomePosition);
		
		// 보스 스테이지 시작조건
		while (UILoading._LoadingState != UILoading.eState.WAIT_FADE_IN)
		{
			yield return null;
		}

		// Bases are created only once the loading screen reaches WAIT_FADE_IN, and InitAIBase
		// starts the HP coroutines, so server traffic begins here.
		InitHomeBase();
		InitAIBase();

		// The INPLAY state and unpausing of the wave manager wait until loading has fully
		// finished.
		while (UILoading._IsLoading)
		{
			yield return null;
		}

		// 웨이브 시작 연출 - 로딩이 끝난 후에 실행
		if (objWaveStart)
		{
			objWaveStart.animation.Stop();
			objWaveStart.animation.Play();
		}

		// 인게임 입장
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);

		// 시작되면 소환을 시작
		BattleWaveManager.Pause(false);

		M2Sound.Play(_Stage.m_BGM);
	}

	/// <summary>
	/// Preloads resources for each non-null card in the user's deck; the opponent's deck needs no
	/// preloading.
	/// </summary>
	void ObjectLoading()
	{
		// 유저덱 소환대상을 로딩한다
		var list = WebCardData.DeckList();
		foreach (var iter in list)
		{
			if (iter == null) continue;
			GameManager.ResourceLoad(TableManager._CARD.GetRow(iter._TableIndex), 3);
		}

		// 상대방 덱구성은 추가 로딩 없다
	}

	void Update()
	{
		GameManager.UpdateGameTime();
		UpdateTime();

		// The deadline check repeats every frame while play is alive; repeated DEFEAT requests are
		// dropped by the prev == curr check in EventGameStateChanged.
		if (GameManager._IsPlayAlive)
		{
			// 제한시간으로 게임종료 타이밍 체크
			double remain = (_LimitTime - System.DateTime.Now).TotalSeconds;

			// 시간초과
			if (remain <= 0) 
			{
				// 패배처리
				GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
			}
		}
	}

	/// <summary>
	/// The handlers go on static events, so the matching removal in OnDisable keeps a disabled or
	/// destroyed instance from being called. WebSyncHP shares WebSendDamageSuccess because both
	/// report the boss's current HP.
	/// </summary>
	void OnEnable()
	{
		GameManager._EventGameStateChanged += EventGameStateChanged;
		BaseAction._EventBeginDead += EventDeadUnit;

		M2Web_Boss.WebEndBossWar._EventSuccess += WebEndBossWarSuccess;
		M2Web_Boss.WebSendDamage._EventSuccess += WebSendDamageSuccess;
		M2Web_Boss.WebSyncHP._EventSuccess += WebSendDamageSuccess;
	}

	void OnDisable()
	{
		GameManager._EventGameStateChanged -= EventGameStateChanged;
		BaseAction._EventBeginDead -= EventDeadUnit;

		M2Web_Boss.WebEndBossWar._EventSuccess -= WebEndBossWarSuccess;
		M2Web_Boss.WebSendDamage._EventSuccess -= WebSendDamageSuccess;
		M2Web_Boss.WebSyncHP._EventSuccess -= WebSendDamageSuccess;
	}

	/// <summary>
	/// Both card checks run, so the home base dying means defeat and the target enemy dying means
	/// victory.
	/// </summary>
	public void EventDeadUnit(BaseAction act)
	{
		if (null == act) return;

		// 주인공이면 사망 카운트
		if (act._Data._IsHero)
		{
			GameManager.IncreasHeroDeadCount();
		}

		if (act._CardIndex == _Stage.m_HomeBaseCardID) GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
		if (act._CardIndex == _Stage.m_TargetEnemy) GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
	}

	void EventEndClearClose()
	{
		M2Sound.Play("FX_PRC01_Win");
	}

	/// <summary>
	/// Returns early if defeat was already set, because the end animation can overlap a defeat.
	/// </summary>
	void GameVictory()
	{
		// 애니메이션중 패배처리가 되는 경우가 있다
		if (GameManager._GameState == GameManager.eGameState.DEFEAT) return;

		// 행동중지
		BaseAction.VOD_ALL(DEFINE.eAlliance.LEFT, false);

		M2Sound.Play("FX_PRC01_Win");

		// 연출 시작
		var result = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if (result) result.Play(EventAnimationResultVictory);

		M2SDK.Tracking("first_boss_clear", _Stage.m_UniqueIndex.ToString(), true);
		M2SDK.Tracking("boss_clear", _Stage.m_UniqueIndex.ToString(), true);
	}

	void EventAnimationResultVictory()
	{
		Result();
	}

	/// <summary>
	/// Damage is the boss HP held in _BossData minus the enemy base's current HP, floored at 0. For
	/// example, 5000 − 3200 sends 1800. Without an enemy base, 0 is sent.
	/// </summary>
	void Result()
	{
		int damage = 0;

		// 실제 몇 데미지를 입혔는지 판별
		if (GameManager._EnemyBase) 
		{
			damage = _BossData._BossCurrHP - (int)GameManager._EnemyBase._HP;
			// 음수가 화면보이지 않도록 처리
			damage = Mathf.Max(damage, 0);
		}

		// 마지막 타격으로 전달 - 웹에서 종료시키더라도 손실을 줄 수 있도록
		M2Web.SendData(new M2Web_Boss.WebEndBossWar(_BossData._BossWarIndex, damage), true);
	}

	void GameDefeat()
	{
		// 애니메이션중 승리처리가 되는 경우가 있다
		if (GameManager._GameState == GameManager.eGameState.VICTORY) return;

		// 행동중지
		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT, false);

		M2Sound.Play("FX_PRC02_Loss");

		var result = FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
		if (result) result.Play(EventAnimationResultDefeat);
	}

	void EventAnimationResultDefeat()
	{
		Result();
	}

	/// <summary>
	/// Unlike victory and defeat, this path sends the result at once without waiting for an end
	/// animation.
	/// </summary>
	void GameGiveUp()
	{
		if (GameManager._GameState == GameManager.eGameState.VICTORY) return;

		Result();

		// 행동중지
		BaseAction.VOD_ALL(DEFINE.eAlliance.RIGHT, false);

		M2Sound.Play("FX_PRC02_Loss");
	}

	/// <summary>
	/// The coroutines are stopped by string name, matching how they are started and restarted, so
	/// no further damage or sync requests go out after the game ends.
	/// </summary>
	void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr)
	{
		if (prev == curr) return;

		switch (curr)
		{
			case GameManager.eGameState.VICTORY:
				// 게임승리
				StopCoroutine("SendHp");
				StopCoroutine("SyncHp");
				GameVictory();
				break;
			case GameManager.eGameState.DEFEAT:
				// 게임패배
				StopCoroutine("SendHp");
				StopCoroutine("SyncHp");
				GameDefeat();
				break;
			case GameManager.eGameState.GIVE_UP:
				// GG
				StopCoroutine("SendHp");
				StopCoroutine("SyncHp");
				GameGiveUp();
				break;
		}
	}

	void EventHelpUnit(int id)
	{
		Vector3 helppos = new Vector3(_Stage.m_HomePosition, -210, 500);
		m_DeckPlayer.CreateMainObject(TableManager._CARD.GetRow(id), helppos, false, null);
	}

	// 내 소환덱을 구성
	void InitPlayerDeck(ref DeckPlayer deck)
	{
		if (null == deck) return;

		// 덱리스트
		List<int> prepare = new List<int>();

		var list = WebCardData.DeckList();
		foreach (var iter in list)
		{
			if (iter == null) continue;
			prepare.Add(iter._TableIndex);
		}

		deck.Initialize
			(DEFINE.eAlliance.LEFT,
			ItemManager.GetEquipItem(true), // 아이템정보전달 - 공격용
			_Stage.m_HomePosition,
			prepare.ToArray()
		);
	}

	// AI 소환덱을 구성
	void InitAIDeck()
	{
		if (null == m_DeckAI) return;

		m_DeckAI.Initialize
			(DEFINE.eAlliance.RIGHT,
			new ItemTableRow(), // 아이템정보전달 - 공격용
			0,
			new int[0] // 보스는 현재 사용할 일 없음
		);
	}

	/// <summary>
	/// Falls back to card 6601 when the hero's table index has no row. _MainHero is set only when a
	/// HUD is assigned.
	/// </summary>
	void InitPlayerHero()
	{
		// 플레이어의 주인공인경우도 체크, 값이 없으면 기본 주인공의 값을 등록
		var cardRow = TableManager._CARD.GetRow(WebCardData._HeroCard._TableIndex);
		if (cardRow == null) cardRow = TableManager._CARD.GetRow(6601);

		if (null == cardRow || m_DeckPlayer == null) return;

		var hobj = m_DeckPlayer.CreateMainObject(
			cardRow,
			new Vector3(_Stage.m_HomePosition, -210, 500), true, null);
		if (null == hobj) return;

		BaseData bd = hobj.GetComponent<BaseData>();
		if (bd && bd._HpBar) bd._HpBar.ShowFrame(true);
		hobj.AddComponent<HeroController>();

		if (_HUD)
		{
			var act = hobj.GetComponent<BaseAction>();
			_HUD.SetHero(act);
			_HUD.SetIcon(cardRow.m_Icon);

			// 주인공 캐릭터를 설정 - 레벨이 경험치 증가로 적용됨
			GameManager._MainHero = act;
		}
	}

	void InitWave()
	{
		BossWaveManager.instance.InitWave(_Stage.m_WaveGroup, _BossData._Rank);
	}

	/// <summary>
	/// Works on a clone so that setting the enchant to the user's level does not change the shared
	/// table row.
	/// </summary>
	void InitHomeBase()
	{
		CardTableRow cardRow = TableManager._CARD.GetRow(_Stage.m_HomeBaseCardID);
		if (cardRow == null) return;

		CardTableRow cardCopy = cardRow.Clone() as CardTableRow;
		if (cardCopy == null || m_DeckPlayer == null) return;

		// 강화
		cardCopy.m_Enchant = M2Web_User._Level;

		GameObject hobj = m_DeckPlayer.CreateMainObject(cardCopy, new Vector3(_Stage.m_HomePosition, -170, -200), false, null);
		if (null == hobj) return;

		BaseData bdata = hobj.GetComponent<BaseData>();
		if (null == bdata) return;

		bdata._IsHome = true;
		GameManager.SetHomeBase(bdata);
	}

	// 적 본진
	void InitAIBase()
	{
		CardTableRow cardRow = TableManager._CARD.GetRow(_Stage.m_BossCardID);
		if (cardRow == null) return;

		CardTableRow cardCopy = cardRow.Clone() as CardTableRow;
		if (cardCopy == null || m_DeckAI == null) return;

		CardTableRow thumbcopy = cardCopy.Clone() as CardTableRow;
		thumbcopy.m_Enchant = _BossData._Rank;

		GameObject hobj = m_DeckAI.CreateMainObject(thumbcopy, new Vector3(_Stage.m_EnemyPosition, -170, -200), false, null);
		if (null == hobj) return;

		BaseData bdata = hobj.GetComponent<BaseData>();
		if (null == bdata) return;

		GameManager.SetEnemyBase(bdata);

		//보스만 적용
		bdata._MaxHP = _BossData._BossMaxHP;
		bdata._HP = _BossData._BossCurrHP;

		bdata._IsHome = false;
		bdata._IsBoss = true;

		StartCoroutine("SendHp");
		StartCoroutine("SyncHp");
	}

	void InitStageMap()
	{
		string path = SB.Str("Prefabs/Stage/", _Stage.m_MapResource);
		Object map = Resources.Load(path);
		if (null == map) return;

		UITownMain.MAP_PATH = path;

		GameObject objParent = Instantiate(map) as GameObject;
		if (null == objParent) return;

		m_MapSystem = objParent.GetComponent<MapSystem>();

		// 카메라 이동 제한 - 좌, 우 제한
		if (m_MapSystem)
		{
			// Expects "left/right". For example, "-500/1200" gives SetLimit(-500, 1200). A part
			// that fails to parse becomes 0, and any other number of parts skips the limit.
			string[] set = _Stage.m_CameraLimit.Split('/');
			if (set.Length == 2)
			{
				float[] pos = new float[2];
				float.TryParse(set[0], NumberStyles.Float, CultureInfo.InvariantCulture, out pos[0]);
				float.TryParse(set[1], NumberStyles.Float, CultureInfo.InvariantCulture, out pos[1]);

				m_MapSystem.SetLimit(pos[0], pos[1]);
			}
		}
	}

	/// <summary>
	/// Runs when the server answers the final damage report.
	/// </summary>
	void WebEndBossWarSuccess(M2Web_Boss.WebEndBossWar.CResult result)
	{
		// 전쟁종료시 친구캐릭 추가 입력유무를 체크 - 보스스테이지는 입력용으로만 사용
		M2Web_User.CheckWithFriendToAdd();
		windowResult.Show(_Stage, _BossData._Rank, _LimitTime, result);
	}

	/// <summary>
	/// Ignored once play ends. The damage popup shows the drop from local to server HP, and Min
	/// never lets HP rise. For example, a local 3000 and a server 2600 shows 400 and sets 2600,
	/// while a server 3100 shows nothing and keeps 3000. Victory fires only when HP is exactly 0.
	/// </summary>
	void WebSendDamageSuccess(int currhp)
	{
		if (GameManager._IsPlayAlive == false) return;

		// 보스 스테이지 정보를 갱신
		_BossData.UpdateCurrHp(currhp);

		if (GameManager._EnemyBase)
		{
			UIDamageEffect de = DEFINE.Find<UIDamageEffect>();
			if (de)
			{
				float diff = GameManager._EnemyBase._HP - currhp;
				if (diff > 0) de.Show((int)diff);
			}

			GameManager._EnemyBase._HP = Mathf.Min (GameManager._EnemyBase._HP, currhp);
			if (GameManager._EnemyBase._HP == 0)
			{
				// 승리
				GameManager.ChangeGameState (GameManager.eGameState.VICTORY);
			}
		}
	}

	/// <summary>
	/// Formats as HH:MM:SS from the Hours component, so whole days are not shown. The colour is
	/// assigned only when it changes.
	/// </summary>
	void UpdateTime()
	{
		// 남은시간을 업데이트시킴
		System.TimeSpan now = _LimitTime - System.DateTime.Now;
		if (now.TotalSeconds <= 0)
		{
			txtLimitTime.Text = "00:00:00";
		}
		else
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			s.Append( now.Hours.ToString("00"));
			s.Append( ":" );
            s.Append(now.Minutes.ToString("00"));
            s.Append(":");
            s.Append(now.Seconds.ToString("00"));
			txtLimitTime.Text = s.ToString();

			// Under six minutes turns the text red: 5:59 is red, and 6:00 stays white.
			if (now.Hours == 0 && now.Minutes <= 5)
			{
				if (txtLimitTime.spriteText.Color != Color.red) txtLimitTime.spriteText.Color = Color.red;
			}
			else
			{
				if (txtLimitTime.spriteText.Color != Color.white) txtLimitTime.spriteText.Color = Color.white;
			}
		}
	}


	/// <summary>
	/// Waits for a positive send interval and live play, then sleeps one interval. It sends the
	/// difference from _BossData's HP only when positive, then restarts itself by name so
	/// StopCoroutine can stop it.
	/// </summary>
	IEnumerator SendHp()
	{
		// 온라인 체크 - 초기값 동기화된 이후부터
		while (M2Web_Boss.SendTime <= 0) yield return null;

		while (GameManager._IsPlayAlive == false) yield return null;

		yield return new WaitForSeconds(M2Web_Boss.SendTime);
		
		// 전투중 데미지를 보낸다 - 보정금지
		int dmg = _BossData._BossCurrHP - (int)GameManager._EnemyBase._HP;
		if (dmg > 0)
		{
			M2Web.SendData(new M2Web_Boss.WebSendDamage(_BossData._BossWarIndex, dmg), false);
		}

		StartCoroutine("SendHp");
	}

	/// <summary>
	/// Waits for a positive sync interval and live play, then requests the server HP once per
	/// interval, answered through WebSendDamageSuccess.
	/// </summary>
	IEnumerator SyncHp()
	{
		// 싱크 타이밍 체크 - 초기값 동기화 이후부터
		while (M2Web_Boss.SyncTime <= 0) yield return null;

		while (GameManager._IsPlayAlive == false) yield return null;

		yield return new WaitForSeconds(M2Web_Boss.SyncTime);

		M2Web.SendData(new M2Web_Boss.WebSyncHP(_BossData._BossWarIndex), false);
		StartCoroutine("SyncHp");
	}
}
