/*
 * Holds the game's shared run state in static members: game state and mode, stage and wave values,
 * per-run tallies, base data and potion effects. Callers switch states through ChangeGameState,
 * which passes the old and new state to _EventGameStateChanged subscribers. _IsPlayAlive combines
 * that state with TimeManager, and UpdateGameTime adds play time only while it is true.
 * ResetGameData clears the tallies between runs, and the potion methods act on the hero, allies
 * and decks and count each use. The component instance exists to be found or created through
 * instance and kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region class GameManager
public class GameManager : MonoBehaviour
{
    #region public DEFINE
    public enum eGameState : int
    {
        NONE = 0,
        EVENT,
        PAUSE,
        READY,
        INPLAY,
        TUTORIAL,
        VICTORY,
        DEFEAT,
        DIRECTING,
        GIVE_UP,
        
    }
    public enum eGameMode : int
    {
        SCENARIO = 0,
        BATTLE,
        ARENA,
  
        // Add new things above.
    }
    #endregion
    #region Members
    /// <summary>
    /// Cached component returned by instance; it is static, so every caller shares the same one.
    /// </summary>
    private static GameManager s_this = null;
    #region private static variables
    /// <summary>
    /// Backing field for _GameState; in this class only ChangeGameState writes it, so every change
    /// reaches the listeners.
    /// </summary>
    private static eGameState m_eGameState = eGameState.NONE;
    #endregion
    #region public static variables
    /// <summary>
    /// Hero revived by UsePotion_Health when it is dead; null skips the revival step.
    /// </summary>
    public static BaseAction _MainHero = null;

    /// <summary>
    /// <param name="old eGameState">The old state</param>
    /// <param name="new eGameState">The new state</param>
    /// </summary>
    public static System.Action<eGameState, eGameState> _EventGameStateChanged = null;

    /// <summary>
    /// SetDeadLine always stores the larger of its two values here and the smaller in _DeadLineMin.
    /// </summary>
    public static float _DeadLineMax = 0f;
    public static float _DeadLineMin = 0f;

    /// <summary>
    /// ResetGameData empties this list and sets the three potion counters below back to 0; the
    /// UsePotion methods increment those counters.
    /// </summary>
    public static List<int> _GetCard = new List<int>();
    public static int _ItemUseCount_HP = 0;
    public static int _ItemUseCount_SP = 0;
    public static int _ItemUseCount_CT = 0;

    /// <summary>
    /// Ｃ．Ｔポーションエフェクト
    /// </summary>
    static EffectBase eff_ct = null;
    /// <summary>
    /// Ｈ．Ｐポーションエフェクト
    /// </summary>
    static EffectBase eff_hp = null;
    /// <summary>
    /// Ｓ．Ｐポーションエフェクト
    /// </summary>
    static EffectBase eff_sp = null;
    #endregion
    #endregion
    #region Constructor
    #endregion
    #region Properties
    /// <summary>
    /// getInstance
    /// </summary>
    public static GameManager instance
    {
        get
        {
            // The first use looks for a GameManager already in the scene before creating one.
            if (null == s_this)
            {
                s_this = (GameManager)FindObjectOfType(typeof(GameManager));
            }
            if (null == s_this)
            {
                // When none is found, a new GameObject named after the type is created to host the
                // component.
                GameObject obj = new GameObject(typeof(GameManager).ToString());
                s_this = obj.AddComponent<GameManager>();
        
            }
            return s_this;
        }
    }
    #endregion
    
    public static eGameState _GameState
    {
        get { return m_eGameState; }
    }
    public static eGameMode _GameMode { get; set; }
    /// <summary>
    /// True only while TimeManager reports the game alive and the state is INPLAY; PAUSE or any
    /// other state returns false.
    /// </summary>
    public static bool _IsPlayAlive
    {
        get
        {
            if (false == TimeManager._IsGameAlive)
                return false;

            return (_GameState == eGameState.INPLAY);
        }
    }
    #region Functions
    #region Private Function
    #endregion
    #region Public Function
    void Awake()
    {
        // Keeps the object across scene loads so the cached s_this stays usable.
        DontDestroyOnLoad(this);
    }
    /// <summary>
    /// ChangeGameState
    /// </summary>
    /// <param name="state">eGameState</param>
    public static void ChangeGameState(eGameState state)
    {
        // The old state is captured first so listeners receive (old, new); the event fires even
        // when the new state equals the current one.
        eGameState old = m_eGameState;
        m_eGameState = state;
        if(null != _EventGameStateChanged)
            _EventGameStateChanged(old, m_eGameState);
    }
    /// <summary>
    /// 데드라인 세팅하기
    /// </summary>
    public static void SetDeadLine( string vals )
    {
        // Expects two numbers separated by '/': "30/10" and "10/30" both give _DeadLineMax 30 and
        // _DeadLineMin 10. Parts that fail to parse become 0, parts after the second are ignored,
        // and a single value changes nothing.
        string[] value_list = vals.Split(new char[] { '/' });
        int[] int_vals = new int[value_list.Length];
        for (int i = 0; i < value_list.Length; i++) {
            int.TryParse(value_list[i], out int_vals[i]);
        }
        if (2 <= int_vals.Length)
        {
            SetDeadLine((float)int_vals[0], (float)int_vals[1]);
        }
    }
    public static void SetDeadLine( float a, float b ) {
        _DeadLineMax = Mathf.Max( a, b );
        _DeadLineMin = Mathf.Min( a, b );
    }
    /// <summary>
    /// 게임 설정값을 리셋한다
    /// </summary>
    public static void ResetGameData()
    {
        // Clears only the per-run tallies; stage, wave, mode, _MainHero and _EnemyBase keep their
        // last values.
        _ElapsedTime     = 0;
        _HeroDeadCount   = 0;
        _PlayerBase      = null;
        _CardUseCount    = 0;
        _GetCoin         = 0;
        _GetExp          = 0;
        _GetCard.Clear();
        _ItemUseCount_HP = 0;
        _ItemUseCount_SP = 0;
        _ItemUseCount_CT = 0;
    }

    #region Game Data
    /// <summary>
    /// 스테이지 이름
    /// </summary>
    public static string _StageName
    {
        get;
        set;
    }
    /// <summary>
    /// 시작 웨이브
    /// </summary>
    public static int _StartWave
    {
        get;
        set;
    }
    /// <summary>
    /// 몇웨이브를 성공한건지
    /// </summary>
    public static int _LastWave
    {
        get;
        set;
    }
    /// <summary>
    /// 몇웨이브까지 있는건지
    /// </summary>
    public static int _MaxWave
    {
        get;
        set;
    }
    /// <summary>
    /// 획득한 코인양
    /// </summary>
    public static long _GetCoin
    {
        get;
        set;
    }
    /// <summary>
    /// 획득한 경험치양
    /// </summary>
    public static long _GetExp
    {
        get;
        set;
    }
    public static int _Part
    {
        get;
        set;
    }

    /// <summary>
    /// 게임이 시작한 시간
    /// </summary>
    public static float _ElapsedTime
    {
        get;
        protected set;
    }
    /// <summary>
    /// Adds the frame's Time.deltaTime, so it is meant to be called once per frame; time stops
    /// adding up outside INPLAY or while TimeManager reports the game not alive.
    /// </summary>
    public static void UpdateGameTime()
    {
        if ( _IsPlayAlive && TimeManager._IsGameAlive )
        {
            _ElapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// 영웅 사망횟수
    /// </summary>
    public static int _HeroDeadCount
    {
        get;
        protected set;
    }
    /// <summary>
    /// 영웅 사망횟수 증가 = _HeroDeadCount += 1
    /// </summary>
    public static void IncreasHeroDeadCount()
    {
        _HeroDeadCount += 1;
    }
  
    /// <summary>
    /// 카드 사용 횟수
    /// </summary>
    public static int _CardUseCount
    {
        get;
        protected set;
    }
    /// <summary>
    /// 카드 사용 횟수 증가.. _CardUseCount += 1 
    /// </summary>
    public static void IncreasCardUseCount()
    {
        _CardUseCount += 1;
    }
    /// <summary>
    /// 플레이어 본진
    /// </summary>
    public static BaseData _PlayerBase
    {
        get;
        protected set;
    }
    /// <summary>
    /// Set 플레이어 본진 데이터
    /// </summary>
    public static void SetHomeBase(BaseData data)
    {
        _PlayerBase = data;
    }
    /// <summary>
    /// 적 본진
    /// </summary>
    public static BaseData _EnemyBase 
    {
        get;
        protected set;
    }
    /// <summary>
    /// Set 적 본진 데이터
    /// </summary>
    /// <param name="data"></param>
    public static void SetEnemyBase(BaseData data)
    {
        _EnemyBase = data;
    }
    #endregion

    /// <summary>
    /// 부활 시간을 구합니다. 기본시간(10초) + (순수시간(5)~보정시간(5)) * 사망횟수
    /// </summary>
    /// <param name="cnt">사망한 횟수</param>
    /// <param name="offset">보정시간(기본 5초)</param>
    public static float GetRevivalTime(int cnt,float offset = 5f)
    {
        // Adds (5 - offset) seconds per death to a 10-second base: with offset 3 and cnt 2, 10 + 2
        // * 2 = 14; with the default offset of 5 the result is 10 for any cnt.
        return 10f + (5f - offset) * (float)cnt;
    }
    /// <summary>
    /// 프리로드할 수 있는 오브젝트를 만든다. 실제 적용이 반영되지는 않음
    /// </summary>
    /// <param name="tb"></param>
    /// <param name="cnt"></param>
    public static void ResourceLoad(CardTableRow tb,int cnt)
    {
        if (null == tb) return;

        List<GameObject> arr = new List<GameObject>();
        // All cnt objects are taken from the pool before any is returned, so they are out at the
        // same time; with cnt 0 or less none are taken, but DataManager.Sum still runs.
        for(int i = 0;i < cnt;i++)
        {
            GameObject obj = GameObjectPool.instance.GetGameObject(tb.m_ResourceTable);
            arr.Add(obj);
        }
        
        DataManager.Sum(tb);

        for(int i = 0;i < arr.Count;i++)
        {
            GameObjectPool.instance.ReturnObject(tb.m_ResourceTable, arr[i].gameObject);
        }
    }
    /// <summary>
    /// 체력 포션 사용
    /// </summary>
    public static void UsePotion_Health()
    {
        // A dead main hero is switched to the idle battle state and revived before the heal pass.
        if (_MainHero && _MainHero._Data._IsDead)
        {
            _MainHero._StateMachine.ChangeState(State_Idle_Battle.New());
            _MainHero.OnRevival();
        }

        // Iterates a copy, so changes to _TARGET_LIST during TakeHeal do not disturb the loop.
        BaseAction[] list = BaseAction._TARGET_LIST.ToArray();
        foreach (BaseAction item in list)
        {
            if ( item._Data._IsDead )   continue;
            // Heals only living units whose alliance equals the enum's default value, each by its
            // own _MaxHP.
            if ( (int)item._Data._Alliance != (int)default(DEFINE.eAlliance) )  continue;
            item.TakeHeal(item._Data._MaxHP);
        }

        // Any effect left from an earlier use is hidden before a new one plays, so only one HP
        // effect is tracked at a time.
        if(null != eff_hp)  eff_hp.Hide();
        eff_hp = M2Effect.Play("ef_item_used_hp");

        _ItemUseCount_HP++;
    }

    /// <summary>
    /// 영혼 포션
    /// </summary>
    public static void UsePotion_Soul()
    {
        // Without a DeckPlayer the potion does nothing: no buff, no effect and no count.
        DeckPlayer deck = DEFINE.Find<DeckPlayer>();
        if (null == deck)
            return;

        deck.StartSoulBuff();
        
        // Same hide-then-play pattern as the HP potion.
        if (null != eff_sp) eff_sp.Hide();
        eff_sp = M2Effect.Play("ef_item_used_soul");

        _ItemUseCount_SP++;
    }

    /// <summary>
    /// 쿨타임 포션
    /// </summary>
    public static void UsePotion_CT()
    {
        UIPlayerDeck deck = DEFINE.Find<UIPlayerDeck>();
        deck.ReadyCoolTime();

        // Same hide-then-play pattern, keeping one tracked cooldown effect.
        if (null != eff_ct) eff_ct.Hide();
        eff_ct = M2Effect.Play("ef_item_used_cooltime");

        _ItemUseCount_CT++;
    }
    #endregion
    #endregion
}
#endregion
