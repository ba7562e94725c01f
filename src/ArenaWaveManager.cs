/*
 * Runs arena waves. Awake indexes wave-manager rows into weighted pools per rank group and monster
 * rows by group ID, then resets the static rank, kill counts and scores. NextWave scores the time
 * left, moves to the next rank, draws a wave row for it, loads its monster rows and restarts the
 * time limit. Each Update advances the group clocks and spawns due rows. It moves to the next
 * monster group when a key monster dies, nothing is pending or alive, or a delay runs out, and
 * reloads the wave's rows once all are gone. Deaths reported by BaseAction._EventBeginDead add to
 * the scores.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

public class ArenaWaveManager : MonoBehaviour
{
    /// <summary>
    /// Each rank above 1 moves spawn points this many units toward negative x; see
    /// UpdateMonsterWave.
    /// </summary>
    public const int RANK_UP_MOVE_POSITION = 600;
    private const int MAX_SCORE_DATA = 100;

    public UIDamageEffect ef_TimeBonus;
    public static event System.Action<int, ArenaWaveManagerTableRow> _EventChangeRank;
    public static event System.Action _EventEndWave;
    DeckAI aiDeck;
    // 랭크 별에 따른 소환에 필요한 소환 정보
    Dictionary<int, CChanceData<ArenaWaveManagerTableRow>> m_Monster = new Dictionary<int, CChanceData<ArenaWaveManagerTableRow>>();

    /// <summary>
    /// Monster rows grouped by m_GroupID; SetMonsterGroup copies one group into m_MonsterWave each
    /// time a wave starts or repeats.
    /// </summary>
    Dictionary<int, List<ArenaWaveTableRow>> m_GroupList = new Dictionary<int, List<ArenaWaveTableRow>>();
    List<int> m_MonsterKeys = new List<int>();                          // 몬스터 소환 키

    /// <summary>
    /// The rank is written to every slot of m_nRank and read back from the slot at m_nRankKey,
    /// which Awake picks at random, so reads return the last value set.
    /// </summary>
    protected static int m_nRankKey = 0;              // 랜덤키                          
    protected static int[] m_nRank = new int[100];                // 지금 랭크를 몇개 할당..    

    protected Dictionary<int, ArenaWaveManagerTableRow> m_DicRankPlayWave = new Dictionary<int, ArenaWaveManagerTableRow>();

    /// <summary>
    /// Elapsed-time clocks keyed by monster group number; they advance only in Update and restart
    /// when that group becomes the playing group.
    /// </summary>
    protected Dictionary<int, CTime> m_MonsterWaveTime = new Dictionary<int, CTime>();

    protected List<ArenaWaveTableRow> m_MonsterWave = new List<ArenaWaveTableRow>();

    HashSet<int> m_KeyMonster = new HashSet<int>();

    protected int m_nWaveBonusScore = 0;
    private bool m_bKeyMonsterDead = false;
    /// <summary>
    /// Create indexes of spawned targetable monsters that are still alive. This set being empty is
    /// one condition for advancing the group and for reloading the wave.
    /// </summary>
    protected HashSet<int> m_CreateMonsterIndex = new HashSet<int>();
    private int m_nPlayMonsterWaveGroup = 0;

    /// <summary>
    /// Same scheme as m_nRank. Column 0 holds the boss score, 1 the monster score and 2 the time
    /// score; each is written to all 100 rows and read from the row that SCORE_KEY picks for that
    /// column.
    /// </summary>
    public static int[,] m_SCORE_DATA = new int[MAX_SCORE_DATA, 3];
    public static int[] SCORE_KEY = new int[3];

    static LcTimer m_tmLimitTime = new LcTimer();

    protected static bool _Pause = true;

    /// <summary>
    /// Maps a rank onto the sorted rank-group keys and wraps around: with 5 groups, rank 7 uses
    /// index 1 and rank 6 uses index 0. Rank 0 gives -1, which the clamp turns into 0. The row is
    /// then drawn through GetRandom from the pool that Awake filled with m_Chance weights.
    /// </summary>
    ArenaWaveManagerTableRow GetMonsterWave(int rank)
    {
        int nIndex = (rank - 1) % m_MonsterKeys.Count;
        nIndex = Mathf.Max(0, nIndex);
        nIndex = Mathf.Min(nIndex, m_MonsterKeys.Count - 1);
        int nGroupID = m_MonsterKeys[nIndex];
        return m_Monster[nGroupID].GetRandom();
    }

    void Awake()
    {
        _Pause = false;

        foreach(ArenaWaveManagerTableRow val in TableManager._ARENA_WAVE_MANAGER.m_Data.Values)
        {
            if (m_Monster.ContainsKey(val.m_RankGroupID) == false)
            {
                m_Monster.Add(val.m_RankGroupID, new CChanceData<ArenaWaveManagerTableRow>());
            }

            m_Monster[val.m_RankGroupID].AddData(val, val.m_Chance);
        }

        m_MonsterKeys = new List<int>(m_Monster.Keys);
        m_MonsterKeys.Sort();

        foreach (ArenaWaveTableRow val in TableManager._ARENA_WAVE.m_Data.Values)
        {
            if (m_GroupList.ContainsKey(val.m_GroupID) == false)
            {
                m_GroupList.Add(val.m_GroupID, new List<ArenaWaveTableRow>());
            }
            m_GroupList[val.m_GroupID].Add(val);
        }

        m_nRankKey = Random.Range(0,m_nRank.Length);
        // The rank starts from M2Web_Arena._StartArenaWave, and _MaxRank equals the number of rank
        // groups.
        _Rank = M2Web_Arena._StartArenaWave;
        _KillCountMosnter = 0;
        _KillCountBoss = 0;
        _Score_Monster = 0;
        _Score_Boss = 0;
        _Score_Time = 0;
        _MaxRank = m_MonsterKeys.Count;
        _LimitTime.Reset();
        aiDeck = DEFINE.Find<DeckAI>();
    }

    void Start()
    {
        m_DicRankPlayWave.Clear();
        // Score keys are picked after Awake has already reset the scores; because the setters
        // write every row, the pick does not change the values read.
        for (int i = 0; i < SCORE_KEY.Length; i++)
            SCORE_KEY[i] = Random.Range(0, MAX_SCORE_DATA);
    }

    void OnEnable()
    {
        BaseAction._EventBeginDead += EventUnitDead;
    }

    void OnDisable()
    {
        BaseAction._EventBeginDead -= EventUnitDead;
    }

    public static int _Rank
    {
        get
        {
            return m_nRank[m_nRankKey];
        }
        protected set
        {
            for (int i = 0; i < m_nRank.Length; ++i)
            {
                m_nRank[i] = value;
            }
        }
    }

    public static int _KillCountMosnter { get; protected set; }
    public static int _KillCountBoss { get; protected set; }
    public static int _MaxRank { get; protected set; }

    public static int _Score_Monster
    {
        get { return m_SCORE_DATA[SCORE_KEY[1], 1]; }
        protected set 
        {
            for (int i = 0; i < MAX_SCORE_DATA; i++)
                m_SCORE_DATA[i, 1] = value;
        }
    }   // 몬스터 잡았을때 스코어
    public static int _Score_Boss
    {
        get { return m_SCORE_DATA[SCORE_KEY[0], 0]; }
        protected set 
        {
            for (int i = 0; i < MAX_SCORE_DATA; i++)
                m_SCORE_DATA[i, 0] = value; 
        }
    }
    public static int _Score_Time
    {
        get { return m_SCORE_DATA[SCORE_KEY[2], 2]; }
        protected set 
        {
            for (int i = 0; i < MAX_SCORE_DATA; i++)
                m_SCORE_DATA[i, 2] = value;
        }
    }   // 스코어 방식이 이제는 타임어택으로 탐
    public static int _TotalScore { get { return _Score_Monster + _Score_Boss + _Score_Time; } }
    public static LcTimer _LimitTime { get { return m_tmLimitTime; } }
    protected ArenaWaveManagerTableRow _PlayWave
    {
        get
        {
            if (m_DicRankPlayWave.ContainsKey(_Rank))
            {
                return m_DicRankPlayWave[_Rank];
            }
            return null;
        }
    }


    /// <summary>
    /// Adds the remaining seconds times the rank of the wave just played, truncated, so 12.7
    /// seconds left at rank 3 scores 38. Nothing is added before a wave has been drawn for the
    /// current rank.
    /// </summary>
    void UpdateScore()
    {
        if (_PlayWave != null)
        {
            int score = (int)(m_tmLimitTime.remain * _Rank);    // 초단위는 인트화 하면 1초나 다름이 없다. 그냥 1초 남았다고 해도 틀린말은 아니다.
            _Score_Time += score;

            if (null != ef_TimeBonus)
            {
                ef_TimeBonus.Show(score);
            }
        }
    }

    public void NextWave()
    {
        // The cleared rank's time left is scored before the rank moves on.
        UpdateScore();
        // The rank stops at one past the number of rank groups. Reaching that fires _EventEndWave,
        // yet a wave is still drawn for it, which wraps to the first group, and _EventChangeRank
        // listeners get the rank capped at _MaxRank.
        _Rank = Mathf.Min((m_MonsterKeys.Count + 1), _Rank + 1);

        if ((m_MonsterKeys.Count < _Rank) && null != _EventEndWave)
        {
            _EventEndWave();
        }
        
        ArenaWaveManagerTableRow curWave = GetMonsterWave(_Rank);
        // Removing first lets a repeated rank replace its earlier row instead of throwing on Add.
        m_DicRankPlayWave.Remove(_Rank);
        m_DicRankPlayWave.Add(_Rank, curWave);

        if (null != _EventChangeRank)
        {
            _EventChangeRank(Mathf.Min(_Rank, _MaxRank), curWave);
        }

        SetMonsterGroup();

        m_tmLimitTime.Reset();
        m_tmLimitTime.Set(_PlayWave.m_TimeLimit);
    }

    /// <summary>
    /// Starts the current wave's monster rows: the playing group becomes the smallest
    /// m_MonsterGroup among them, and its clock restarts. When the wave's group ID has no rows, the
    /// list stays empty and the playing group keeps its old value.
    /// </summary>
    void SetMonsterGroup()
    {
        if (_PlayWave == null)
        {
            return;
        }

        m_MonsterWave.Clear();

        if (m_GroupList.ContainsKey(_PlayWave.m_MonsterGroupID))
        {
            m_nPlayMonsterWaveGroup = int.MaxValue;
            foreach (ArenaWaveTableRow val in m_GroupList[_PlayWave.m_MonsterGroupID])
            {
                m_MonsterWave.Add(val);

                m_nPlayMonsterWaveGroup = Mathf.Min(m_nPlayMonsterWaveGroup, val.m_MonsterGroup);
            }

            ResetMonsterWaveGroupTime(m_nPlayMonsterWaveGroup);
        }
        m_KeyMonster.Clear();
        m_bKeyMonsterDead = false;
    }

    void ResetMonsterWaveGroupTime(int groupID)
    {
        if (!m_MonsterWaveTime.ContainsKey(groupID))
        {
            m_MonsterWaveTime.Add(groupID, new CTime());
        }
        m_MonsterWaveTime[groupID].Reset();
    }

    /// <summary>
    /// Scoring depends on the current wave's type: Enemy waves credit the monster score and kill
    /// count, and any other type credits the boss ones. Removing the create index and flagging a
    /// key monster feed CheckUpdateWave on the next frame.
    /// </summary>
    protected void EventUnitDead(BaseAction act)
    {
        if (null == act)
        {
            return;
        }

        if (_PlayWave.m_Type == (int)DEFINE.eArenaWaveType.Enemy)
        {
            _Score_Monster += act._Score;
            _KillCountMosnter++;
        }
        else
        {
            _Score_Boss += act._Score;
            _KillCountBoss++;
        }

        m_CreateMonsterIndex.Remove(act._CreateIndex);

        if (m_KeyMonster.Contains(act._CreateIndex))
        {
            m_bKeyMonsterDead = true;
        }


    }

    /// <summary>
    /// Each frame runs the group clocks, then spawning, then the group advance. When nothing is
    /// pending and no tracked monster is alive, the same wave's rows are reloaded, so they repeat
    /// for the same rank; the limit timer ticks last.
    /// </summary>
    void Update()
    {
        if (_Pause)
        {
            return;
        }

        if (!GameManager._IsPlayAlive)
        {
            return;
        }

        foreach (KeyValuePair<int, CTime> val in m_MonsterWaveTime)
        {
            val.Value.Update();
        }

        UpdateMonsterWave();

        CheckUpdateWave();

        if (0 == m_MonsterWave.Count && 0 == m_CreateMonsterIndex.Count)
        {
            SetMonsterGroup();
        }

        m_tmLimitTime.Update();
    }

    void UpdateMonsterWave()
    {
        // Iterates over a copy because rows are removed from m_MonsterWave inside the loop.
        ArenaWaveTableRow[] rows = m_MonsterWave.ToArray();
        foreach (ArenaWaveTableRow val in rows)
        {
            // Rows meant for a higher rank are dropped for good. Rows of later groups, or rows
            // whose start time on their group clock has not passed yet, wait for a later frame.
            if (val.m_StartRank > _Rank)
            {
                m_MonsterWave.Remove(val);
                continue;
            }
            else if (val.m_MonsterGroup > m_nPlayMonsterWaveGroup)
            {
                continue;
            }
            else if (m_MonsterWaveTime.ContainsKey(val.m_MonsterGroup) && val.m_StartTime > m_MonsterWaveTime[val.m_MonsterGroup]._Elapsed)
            {
                continue;
            }

            // Spawn x shifts by RANK_UP_MOVE_POSITION for each rank above 1, so a start position
            // of 2000 at rank 3 becomes 800.
            BaseAction objMonster = PlayUnit(val.m_MonsterID, val.m_StartPosition - (_Rank - 1) * RANK_UP_MOVE_POSITION,
                val.m_LevelTable,val.m_AddtionTable, _Rank); 
            
            if (null != objMonster)
            {
                objMonster._Score = val.m_Score;

                // Only targetable monsters are tracked for group and wave progress, so
                // untargetable ones never hold the group back.
                if (objMonster._Data._IsTargeting)
                {
                    m_CreateMonsterIndex.Add(objMonster._CreateIndex);

                    if (0 != val.m_KeyMon)
                    {
                        m_KeyMonster.Add(objMonster._CreateIndex);
                    }
                }

            }

            // A row is used up even when PlayUnit returned null.
            m_MonsterWave.Remove(val);
        }
    }

    /// <summary>
    /// The loop is only a breakable block: any break advances the monster group, and reaching the
    /// return keeps the current one. Pending rows of earlier groups also count as pending here.
    /// </summary>
    void CheckUpdateWave()
    {
        while (true)
        {
            // 다중으로 나올때 체크해서 다음 그룹을 가동 시킬것인가?
            if (m_bKeyMonsterDead)
            {
                break;
            }

            List<ArenaWaveTableRow> rows = m_MonsterWave.FindAll(rhs => rhs.m_MonsterGroup <= m_nPlayMonsterWaveGroup);
            if (0 == rows.Count && 0 == m_CreateMonsterIndex.Count)
            {
                break;
            }

            // 마지막 몬스터가 소환 된 후 딜레이..
            if (CheckDelayTime())
            {
                break;
            }

            return;
        }

        NextMonsterGroup();
    }

    void NextMonsterGroup()
    {
        m_bKeyMonsterDead = false;
        m_nPlayMonsterWaveGroup++;
        ResetMonsterWaveGroupTime(m_nPlayMonsterWaveGroup);
    }

    /// <summary>
    /// Returns the spawned unit's BaseAction, or null when the card row is missing or the AI deck
    /// spawns nothing. Edits go to the row returned by Clone, which gets the level and addition
    /// tables and the rank as m_Enchant, and units always appear at y -180.
    /// </summary>
    protected BaseAction PlayUnit(int idx, float pos, int lvtable , int addtion, int difficult)
    {
        if (TableManager._CARD.GetRow(idx) == null)
        {
            return null;
        }

        var table = (CardTableRow)TableManager._CARD.GetRow(idx).Clone();
        if (table == null)
        {
            return null;
        }

        table.m_LevelDataTable = lvtable;
        table.m_AddtionDataTable = addtion;
        table.m_Enchant = difficult;

        GameObject objCard = aiDeck.UseCard(table, new Vector3(pos, -180, 0));
        if (objCard == null)
        {
            return null;
        }

        return objCard.GetComponent<BaseAction>();
    }

    /// <summary>
    /// True when any pending row of the playing group has a nonzero m_DelayTimeMax that its group
    /// clock already exceeds, for example 10 against 10.5 elapsed seconds. This advances the group
    /// even while rows are still waiting.
    /// </summary>
    bool CheckDelayTime()
    {
        List<ArenaWaveTableRow> tables = m_MonsterWave.FindAll(rhs => rhs.m_MonsterGroup == m_nPlayMonsterWaveGroup);

        if (-1 != tables.FindIndex(CheckDelayTime))
        {
            Debug.Log("delay max");
            return true;
        }

        return false;
    }

    bool CheckDelayTime(ArenaWaveTableRow p)
    {
        if (0 == p.m_DelayTimeMax)
        {
            return false;
        }

        if (false == m_MonsterWaveTime.ContainsKey(p.m_MonsterGroup))
        {
            return false;
        }

        return p.m_DelayTimeMax < m_MonsterWaveTime[p.m_MonsterGroup]._Elapsed;
    }

    private bool fz(ArenaWaveTableRow rhs)
    {
        return rhs.m_MonsterGroup == m_nPlayMonsterWaveGroup;
    }


    /// <summary>
    /// A clock that adds Time.deltaTime on each Update call, so it follows Unity's time scale and
    /// stands still while Update is skipped.
    /// </summary>
    public class CTime
    {
        public float _Elapsed = 0;

        public void Update()
        {
            _Elapsed += Time.deltaTime;
        }

        public void Reset()
        {
            _Elapsed = 0;
        }
    }
}
