/*
 * Runs one scenario battle stage from the table row held in _Stage. Awake resets actions and
 * copies the stage's name, mode and deadline into GameManager. The Start coroutine builds the
 * decks, hero, waves and map, waits for the loading screen, places both bases and then shows the
 * begin event. Victory and defeat terms are checked each frame for time limits and on every unit
 * death, and each outcome is expressed only by changing GameManager's state. The state-change
 * handler then stops units and plays end animation and sound, and a win sends a stage-clear
 * request whose success callback shows rewards and advances tutorials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MainLoopStageScenario : MonoBehaviour
{
    private DeckPlayer m_DeckPlayer;
    private DeckAI m_DeckAI;
    private MapSystem m_MapSystem;
    private int m_nHeroCardID;

    public Hud _HUD;
    public UITextBox uiTextBox;
    public GameObject prefabDragTutorial;
    public UIWindowScenarioResult wndResult;
    /// <summary>
    /// Static so the row chosen by SetStage before this scene loads is still set here; every term
    /// property and init method reads it.
    /// </summary>
    public static ScenarioStageTableRow _Stage;

    private GameObject objDragTutorial = null;
    private string msg = string.Empty;

    /// <summary>
    /// Casts the row's raw value to the enum, so it can only be read once _Stage is set by SetStage
    /// or by the Awake fallback.
    /// </summary>
    public static DEFINE.eVictoryTerms _VictoryTerms { get { return (DEFINE.eVictoryTerms)_Stage.m_VictoryTerms; } }
    public static DEFINE.eDefeatTerms _DefeatTerms { get { return (DEFINE.eDefeatTerms)_Stage.m_DefeatTerms; } }

    /// <summary>
    /// Returns false when the table has no row for idx; _Stage is then null and Awake substitutes
    /// its fallback row.
    /// </summary>
    public static bool SetStage(int idx)
    {
        _Stage = TableManager._SCENARIO_STAGE.GetRow(idx);
        return (null != _Stage);
    }

    void Awake()
    {
        // Runs before any unit of this stage is created.
        BaseAction.CLEAR();

        m_DeckPlayer = DEFINE.Find<DeckPlayer>();        
        m_DeckAI = DEFINE.Find<DeckAI>();

        if (_Stage == null)
        {
            // Fallback row used when no stage was selected before the scene loaded.
            _Stage = TableManager._SCENARIO_STAGE.GetRow(999);
        }

        GameManager._StageName = M2String.To(_Stage.m_StageName);
        GameManager._GameMode = GameManager.eGameMode.SCENARIO;
        GameManager.SetDeadLine(_Stage.m_DeadLine);
        GameManager.ResetGameData();
    }
    
    
    IEnumerator Start()
    {
        _HUD.barTop.SetMode(UITopBar.eMode.SCENARIO);
        // Order matters: InitStageMap is the only place m_MapSystem is assigned, and
        // SetCameraPosition further down depends on it.
        InitPlayerDeck(ref m_DeckPlayer);        
        InitAIDeck();        
        InitPlayerHero();
        InitWave();
        InitStageMap();

        // Preloads resources for each non-null card in the player's stored deck.
        ObjectLoading();
        
        // Falls back to the player's hero card only when InitPlayerHero stored no hero ID, so
        // HERO_DEAD defeat compares against the hero actually spawned.
        if (m_nHeroCardID == 0)
        {
            m_nHeroCardID = WebCardData._HeroCard._TableIndex;
        }
        GameManager.ChangeGameState(GameManager.eGameState.READY);
        AbilityManager.Init();

        UIWindowPause.HideWindow();        
        wndResult.HideWindow();

        _HUD.barTop.SetTitle(M2String.To(_Stage.m_GameText));
        _HUD.barTop.SetRank(0);

        // A message of one character or less counts as none and hides the text box.
        if (_Stage.m_StageMessage.Length > 1)
        {
            uiTextBox.Hide(false);
            uiTextBox.SetText(M2String.To(_Stage.m_StageMessage));            
        }
        else
        {
            uiTextBox.Hide(true);
        }

        // During the begin-scenario tutorial, waves stay paused until a card is played
        // (EventSummon resumes them), and the pointer hint stays until a card is picked
        // (EventPickCard hides it).
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
        {
            WaveManager.instance.Pause(true);
            UITutorialPoint.instance.Show(new Vector2(150f, -260f), M2String.To("TXT_TUTORIAL_DRAG"), true);
        }

        m_MapSystem.SetCameraPosition(_Stage.m_HomePosition);

        // Bases are placed once the loading screen reaches WAIT_FADE_IN, and the begin event waits
        // until loading has fully finished.
        while (UILoading._LoadingState != UILoading.eState.WAIT_FADE_IN)
        {
            yield return null;
        }

        InitHomeBase();
        InitAIBase();

        while(UILoading._IsLoading)
        {
            yield return null;
        }

        // Play only starts when this event box closes and calls EventBeginClose, which switches to
        // INPLAY.
        UIEventBox.Show(_Stage.m_BeginEvent, true, EventBeginClose);
    }

    private void ObjectLoading()
    {
        List<WebCardData> deckList = WebCardData.DeckList();
        foreach( WebCardData d in deckList )
        {
            if ( d == null ) continue;
            GameManager.ResourceLoad(TableManager._CARD.GetRow(d._TableIndex), 3);
        }
    }
    private void EventBeginClose()
    {
        // The drag hint object created here is destroyed on the first card played, on defeat, or
        // on a successful stage clear.
        if (TutorialManager.IsDragTutorialStage(_Stage.m_UniqueIndex))
        {
            objDragTutorial = (GameObject)Instantiate(prefabDragTutorial);
            objDragTutorial.transform.position = new Vector3(0.0f, 0.0f, 950.0f);
        }

        GameManager.ChangeGameState(GameManager.eGameState.INPLAY);        
        M2Sound.Play(_Stage.m_BGM);
    }

    void Update()
    {        
        // Time-limit terms compare the value with elapsed time; for example, a TIME_LIMIT victory
        // value of 180 switches to VICTORY on the first frame where _ElapsedTime is 180 or more.
        // The condition then stays true, so ChangeGameState is called again every later frame, and
        // EventGameStateChanged returns early when the state does not change.
        GameManager.UpdateGameTime();

        switch (_VictoryTerms)
        {
            case DEFINE.eVictoryTerms.TIME_LIMIT:
                if (_Stage.m_VictoryValue <= GameManager._ElapsedTime)
                {
                    GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
                }
                break;
        }

        switch (_DefeatTerms)
        {
            case DEFINE.eDefeatTerms.TIME_LIMIT:
                if (_Stage.m_DefeatValue <= GameManager._ElapsedTime)
                {
                    GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
                }
                break;
        }
    }

    /// <summary>
    /// Paired with OnDisable so this loop stops receiving the static events once it is disabled or
    /// destroyed.
    /// </summary>
    void OnEnable()
    {
        BaseAction._EventBeginDead              += EventDeadUnit;
        GameManager._EventGameStateChanged      += EventGameStateChanged;
        M2Web_Scenario.WebStageClear._EventSuccess += WebStageClearSuccess;
        UICardBase._EventPlayCard               += EventSummon;
        UICardBase._EvenPickCard                += EventPickCard;
    }

    void OnDisable()
    {
        BaseAction._EventBeginDead              -= EventDeadUnit;
        GameManager._EventGameStateChanged      -= EventGameStateChanged;
        M2Web_Scenario.WebStageClear._EventSuccess -= WebStageClearSuccess;
        UICardBase._EventPlayCard               -= EventSummon;
        UICardBase._EvenPickCard                -= EventPickCard;
    }

    /// <summary>
    /// Any hero death is counted first, then the dead unit's card index is compared with the
    /// stage's kill target, the spawned hero's card ID or the defeat unit, depending on the terms.
    /// </summary>
    public void EventDeadUnit(BaseAction act)
    {
        if (null == act)
        {
            return;
        }

        if (act._Data._IsHero)
        {
            GameManager.IncreasHeroDeadCount();
        }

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
                if (act._CardIndex == m_nHeroCardID)
                {
                    GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
                }
                break;
            case DEFINE.eDefeatTerms.UNIT_DEAD:
                if (act._CardIndex == _Stage.m_DefeatValue)
                {
                    GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
                }
                break;
        }

        // Losing the home base is a defeat under every defeat term, not only those checked above.
        if (act._CardIndex == _Stage.m_HomeBaseCardID)
        {
            GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
        }
    }    

    /// <summary>
    /// Installed as WaveManager's callback in InitWave; only the WAVE_DEFENCE term turns the end of
    /// waves into a win.
    /// </summary>
    private void EventWaveEnd(float time)
    {
        switch (_VictoryTerms)
        {
            case DEFINE.eVictoryTerms.WAVE_DEFENCE:
                GameManager.ChangeGameState(GameManager.eGameState.VICTORY);
                break;
        }
    }
    
    /// <summary>
    /// Works on an array copy of _TARGET_LIST, so the loop is unaffected if the list changes while
    /// states switch. Every unit has Play(false) called, even dead ones. Living units of the given
    /// alliance go to State_Clear and all others to State_Defeat. Victory passes LEFT, the player's
    /// side in InitPlayerDeck, while defeat and give-up pass RIGHT, the AI's side.
    /// </summary>
    void StopUnit(DEFINE.eAlliance alliance)
    {
        BaseAction[] units = BaseAction._TARGET_LIST.ToArray();
        foreach (BaseAction u in units)
        {
            u._StateMachine.Play(false);
            if (u._StateMachine.IsState(State_Dead._Name))
            {
                continue;
            }

            if (u._Data._Alliance == alliance)
            {
                u._StateMachine.ChangeState(State_Clear.instance);
            }
            else
            {
                u._StateMachine.ChangeState(State_Defeat.instance);
            }
        }
    }

    /// <summary>
    /// The clear report is sent only after the end event box closes; its reply is handled by
    /// WebStageClearSuccess.
    /// </summary>
    private void EventEndClearClose()
    {
        M2Web.SendData(new M2Web_Scenario.WebStageClear( _Stage.m_UniqueIndex ), true);
    }    

    private void GameVictory()
    {
        // A defeat already reached wins over a later victory.
        if (GameManager._GameState == GameManager.eGameState.DEFEAT)
        {
            return;
        }

        StopUnit(DEFINE.eAlliance.LEFT);
        // The end event, and with it the clear request, follows only from this animation's
        // callback.
        GameEndAnimation ani = UnityEngine.Object.FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
        if (ani)
        {
            ani.Play(EventAniTimeGameClear);
        }
    }

    private void EventAniTimeGameClear()
    {
        UIEventBox.Show(_Stage.m_EndEvent, true, EventEndClearClose);
    }

    /// <summary>
    /// Tutorial progress is updated before any popup, so the next tutorial steps are already
    /// started when the reward windows appear.
    /// </summary>
    private void WebStageClearSuccess(M2Web_Scenario.WebRewardData data)
    {
        //튜토리얼 처리.        
        UpdateTutorial();        

        if( objDragTutorial != null )
        {
            DestroyObject(objDragTutorial);
        }

        // The level-up popup is requested before the ticket popup.
        if (data._LevelUpMessage != null && data._LevelUpMessage != string.Empty)
        {
            UIMessagePopup.ShowMessageBox(string.Empty, data._LevelUpMessage, UIMessagePopup.eBoxType.OK, null);
        }

        if (data._Ticket > 0)
        {
            UIMessagePopup.ShowMessageBox(M2String.To("TXT_SCENARIO_TICKET_TITLE"), M2String.To("TXT_SCENARIO_TICKET"), UIMessagePopup.eBoxType.OK, null);
        }
        
        // A repeated clear shows the result window with zero card, exp and coin instead of the
        // reward values.
        if (data._Repeat)
        {
            wndResult.ShowWindow(0, 0, 0, true);
        }
        else
        {
            wndResult.ShowWindow(data._CardIndex, data._Exp, data._Coin, true);
        }
        
        PlaySoundVictory();
        M2Web_User.CheckWithFriendToAdd();

        M2SDK.Tracking("first_scenario_clear", _Stage.m_UniqueIndex.ToString(), true);
    }

    private void EventLevelUpMessageBoxClose(bool tf)
    {        
        UIMessagePopup.ShowMessageBox(M2String.To("TXT_SCENARIO_TICKET_TITLE"), M2String.To("TXT_SCENARIO_TICKET"), UIMessagePopup.eBoxType.OK, null);
    }

    private void GameDefeat()
    {
        // A victory already reached wins over a later defeat.
        if (GameManager._GameState == GameManager.eGameState.VICTORY)
        {
            return;
        }

        if( objDragTutorial != null )
        {
            DestroyObject(objDragTutorial);
        }

        StopUnit(DEFINE.eAlliance.RIGHT);
        PlaySoundDefeat();

        GameEndAnimation ani = UnityEngine.Object.FindObjectOfType(typeof(GameEndAnimation)) as GameEndAnimation;
        if (ani)
        {
            ani.Play(EventAniTimeGameDefeat);
        }
    }

    void PlaySoundVictory()
    {
        M2Sound.Play("FX_PRC01_Win");
        // Plays one name picked at random from a '/'-separated list in the sound table; for
        // "a/b/c" the integer Random.Range(0, 3) excludes 3, so it picks index 0, 1 or 2.
        string[] str = TableManager._SOUND_MANAGER.m_ScenarioVictory.Split(new char[] { '/' });
        if (str.Length > 0)
        {
            M2Sound.Play(str[Random.Range(0, str.Length)]);
        }
    }

    void PlaySoundDefeat()
    {
        M2Sound.Play("FX_PRC02_Loss");
        string[] str = TableManager._SOUND_MANAGER.m_ScenarioDefeat.Split(new char[] { '/' });
        if (str.Length > 0)
        {
            M2Sound.Play(str[Random.Range(0, str.Length)]);
        }
    }

    private void EventAniTimeGameDefeat()
    {
        wndResult.ShowWindow(0, 0, 0, false);
    }

    /// <summary>
    /// Unlike defeat, give-up shows the result window at once, with no end animation and no removal
    /// of the drag hint.
    /// </summary>
    private void GameGiveUp()
    {
        if (GameManager._GameState == GameManager.eGameState.VICTORY)
        {
            return;
        }

        StopUnit(DEFINE.eAlliance.RIGHT);        
        wndResult.ShowWindow(0, 0, 0, false);
        PlaySoundDefeat();
    }

    private void EventGameStateChanged(GameManager.eGameState prev, GameManager.eGameState curr)
    {
        // Only real state changes are dispatched.
        if (prev == curr)
        {
            return;
        }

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

    /// <summary>
    /// The first card played removes the drag hint and resumes the waves paused in Start.
    /// </summary>
    private void EventSummon(int idx)
    {
        if (objDragTutorial != null)
        {
            DestroyObject(objDragTutorial);
        }

        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
        {
            WaveManager.instance.Pause(false);
        }
    }

    private void EventPickCard()
    {
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
        {
            UITutorialPoint.instance.Hide(true);
        }
    }

    /// <summary>
    /// Each check pairs a stage index from the tutorial data with the tutorial step in progress;
    /// clearing that step starts the following ones. More than one block can fire in a single call
    /// if the indices and steps match.
    /// </summary>
    void UpdateTutorial()
    {
        if (_Stage.m_UniqueIndex == TutorialManager._Data.m_Clear_Scenario_1 && TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD);
        }

        if (_Stage.m_UniqueIndex == TutorialManager._Data.m_Clear_Scenario_CouponGet_1 && TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD);
            // The town card-get step starts only if the user currently holds a ticket.
            if (M2Web_User._Ticket > 0)
            {
                TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET);
            }
            M2SDK.Tracking("tutorial", "first_play", true);
        }

        if (_Stage.m_UniqueIndex == TutorialManager._Data.m_Clear_Scenario_Enchant && TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_READY_ENCHANT))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_READY_ENCHANT);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT);
        }

        if (_Stage.m_UniqueIndex == TutorialManager._Data.m_Clear_Scenario_BattleField && TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_READY_BATTLE_FIELD))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_READY_BATTLE_FIELD);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD);
        }
    }

    /// <summary>
    /// m_PlayerCards "-1" gives an empty deck and "0" uses the player's own deck. Any other value
    /// is read as '/'-separated card indices: "101/102/x" gives 101, 102, 0, because a failed
    /// TryParse leaves 0 and that 0 is still added.
    /// </summary>
    void InitPlayerDeck(ref DeckPlayer deck)
    {
        if (null == deck)
        {
            return;
        }

        List<int> cardIdx = new List<int>();

        if (_Stage.m_PlayerCards == "-1")
        {
            //없음.
        }
        else if (_Stage.m_PlayerCards != "0")
        {
            string[] str = _Stage.m_PlayerCards.Split(new char[] { '/' });
            foreach (string s in str)
            {
                int idx = 0;
                int.TryParse(s, out idx);
                cardIdx.Add(idx);
            }
        }
        else
        {
            List<WebCardData> deckList = WebCardData.DeckList();
            foreach( WebCardData d in deckList )
            {
                if ( d == null ) continue;
                cardIdx.Add(d._TableIndex);
            }
        }

        // The player deck sits at the stage's home position and carries the player's equipped
        // item.
        deck.Initialize(DEFINE.eAlliance.LEFT, ItemManager.GetEquipItem(true), _Stage.m_HomePosition, cardIdx.ToArray());
    }

    void InitAIDeck()
    {
        if (null == m_DeckAI)
        {
            return;
        }

        // The AI deck is twenty copies of the same card index, with an empty item row.
        int[] cardIdx = new int[20];
        for(int i=0; i<cardIdx.Length; ++i)
        {
            cardIdx[i] = 100;
        }

        m_DeckAI.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), _Stage.m_WavePosition, cardIdx);                
    }
    
    /// <summary>
    /// Tries the stage's hero card, then the player's own hero card, then a fixed card.
    /// m_nHeroCardID is set only when a card is found and the player deck exists; otherwise the
    /// fallback in Start applies.
    /// </summary>
    void InitPlayerHero()
    {
        CardTableRow card = TableManager._CARD.GetRow(_Stage.m_MainHeroCard);
        if (_Stage.m_MainHeroCard == 0 || card == null)
        {
            card = TableManager._CARD.GetRow(WebCardData._HeroCard._TableIndex);
        }

        if (card == null)
        {
            card = TableManager._CARD.GetRow(17001000);
        }

        if (card == null || m_DeckPlayer == null)
        {
            return;
        }

        m_nHeroCardID = card.m_UniqueIndex;
        GameObject hero = m_DeckPlayer.CreateMainObject(card, new Vector3(_Stage.m_HomePosition, -210.0f, 500.0f), true, null);
        if (null == hero)
        {
            return;
        }
        
        BaseData data = hero.GetComponent<BaseData>();
        if (data && data._HpBar)
        {
            data._HpBar.ShowFrame(true);
        }

        // HeroController is added only after the hero object has been created.
        hero.AddComponent<HeroController>();

        // GameManager._MainHero is set only when a HUD is assigned.
        if (_HUD)
        {
            BaseAction hAction = hero.GetComponent<BaseAction>();            
            _HUD.SetHero(hAction);
            _HUD.SetIcon(card.m_Icon);
            GameManager._MainHero = hAction;
        }
    }

    /// <summary>
    /// Builds the home base from the card in m_HomeBaseCardID, the same ID whose death means defeat
    /// in EventDeadUnit.
    /// </summary>
    void InitHomeBase()
    {
        CardTableRow card = TableManager._CARD.GetRow(_Stage.m_HomeBaseCardID);
        if (card == null)
        {
            return;
        }

        // The enchant is set on the object returned by Clone, not on the row returned by the
        // table.
        CardTableRow homeBaseCard = card.Clone() as CardTableRow;
        if( homeBaseCard == null ) return;
        if (m_DeckPlayer == null )
        {
            return;
        }

        // The home base's enchant equals the player's level; at level 12 it gets enchant 12.
        homeBaseCard.m_Enchant = M2Web_User._Level;

        GameObject hBase = m_DeckPlayer.CreateMainObject(homeBaseCard, new Vector3(_Stage.m_HomePosition, -170.0f, -200.0f), false, null);
        if (null == hBase)
        {
            return;
        }

        BaseData data = hBase.GetComponent<BaseData>();
        if (null == data)
        {
            return;
        }

        // In protected-target tutorial stages, an arrow effect marks the home base.
        if (TutorialManager.IsProtetedTargetTutorialStage(_Stage.m_UniqueIndex))
        {
            M2Effect.Play("ef_select_arrow01", hBase.GetComponent<BaseAction>());
        }

        data._IsHome = true;
        GameManager.SetHomeBase(data);        
    }

    /// <summary>
    /// The enemy base uses its card row unchanged and stands at the wave position, where the AI
    /// deck is also placed.
    /// </summary>
    void InitAIBase()
    {
        CardTableRow card = TableManager._CARD.GetRow(_Stage.m_EnemyBaseCardID);
        if (card == null || m_DeckAI == null)
        {
            return;
        }
        
        GameObject aiBase = m_DeckAI.CreateMainObject(card, new Vector3(_Stage.m_WavePosition, -170.0f, -200.0f), false, null);
        if (null == aiBase)
        {
            return;
        }

        BaseData data = aiBase.GetComponent<BaseData>();
        if (null == data)
        {
            return;
        }

        data._IsHome = true;
        GameManager.SetEnemyBase(data);
    }

    void InitWave()
    {
        WaveManager.instance.InitWave(_Stage.m_WaveGroup);
        // Assigns the callback rather than adding to it, so any earlier handler on WaveManager is
        // replaced.
        WaveManager.instance._EventWaveEnd = new System.Action<float>(EventWaveEnd);
    }

    void InitStageMap()
    {
        // Loads the map prefab from Resources under "Prefabs/Stage/"; MAP_PATH is recorded only
        // when the load succeeds.
        string path = SB.Str("Prefabs/Stage/", _Stage.m_MapResource);
        Object obj = Resources.Load(path);
        if (null == obj)
        {
            return;
        }

        UITownMain.MAP_PATH = path;

        GameObject inst = GameObject.Instantiate(obj) as GameObject;
        if (null == inst)
        {
            return;
        }

        m_MapSystem = inst.GetComponent<MapSystem>();
        if (m_MapSystem)
        {
            // The camera limit is "min/max" parsed with the invariant culture, so "-300.5/1200"
            // reads the same on any device locale. Any other number of parts leaves the map's
            // limits untouched, and a part that fails to parse becomes 0.
            string[] str = _Stage.m_CameraLimit.Split(new char[] { '/' });
            if (str.Length == 2)
            {
                float[] fLimit = new float[2];
                float.TryParse(str[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fLimit[0]);
                float.TryParse(str[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fLimit[1]);

                m_MapSystem.SetLimit(fLimit[0], fLimit[1]);
            }
        }
    }
}
