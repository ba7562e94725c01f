/*
 * Drives a battle stage by spawning monsters from wave tables in timed groups through the AI deck.
 * SetWave or SetWave_Special splits one monster wave group's rows into per-group lists and a queue
 * of group keys. While unpaused, Update advances every group timer, spawns due rows in
 * UpdateMonsterWave, and lets CheckUpdateWave pull the next group through StartNextMonsterWave.
 * Deaths reported by BaseAction._EventBeginDead shrink the set of live tracked monsters. When the
 * queue is empty and none remain, WaveClear pauses and raises _EventMonsterWaveEnd. The grouped
 * tables and the pause flag are static and shared by every instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleWaveManager : MonoBehaviour
{
	/// <summary>
	/// Returned by StartNextMonsterWave: MWR_NEXT when a group was queued for spawning, MWR_END
	/// when no group keys remain, MWR_ERROR when the popped key had no group list.
	/// </summary>
	public enum eMonsterWaveResult
	{
		MWR_ERROR = 0,
		MWR_NEXT,
		MWR_END,
	}

	/// <summary>
	/// Per-group timer that grows by the frame delta only while the manager's Update runs, so time
	/// spent paused is not counted.
	/// </summary>
	public class CTime
	{
		public float	_Elapsed = 0.0f;

		public CTime()
		{

		}

		public void Update()
		{
			_Elapsed += Time.deltaTime;
		}

		public void Reset()
		{
			_Elapsed = 0.0f;
		}
	};

	/// <summary>
	/// Battle wave rows and monster wave rows grouped by m_GroupID, built once by InitWaveGroup and
	/// InitMonsterGroup and shared by all instances.
	/// </summary>
	protected static Dictionary<int, List<BattleWaveTableRow>>			m_DicBattleWave = null;
	protected static Dictionary<int, List<MonsterWaveTableRow>>			m_DicMonsterWave = null;

	/// <summary>
	/// One timer per monster group ID, created or zeroed in ResetMonsterWaveTime and zeroed again
	/// when StartNextMonsterWave activates that group.
	/// </summary>
	protected Dictionary<int, CTime>				m_MonsterWaveTime = new Dictionary<int, CTime>();
	/// <summary>
	/// Rows of the active group still waiting to spawn; UpdateMonsterWave removes a row once it
	/// spawns or fails a difficulty filter.
	/// </summary>
	protected List<MonsterWaveTableRow>				m_MonsterWave = new List<MonsterWaveTableRow>();
	protected List<BattleWaveTableRow>				m_BattleWave = new List<BattleWaveTableRow>();
	/// <summary>
	/// Groups not yet activated, keyed by group ID; m_MonsterGroupKey holds the same IDs in
	/// first-seen table order and is the queue that StartNextMonsterWave pops from.
	/// </summary>
	protected Dictionary<int, List<MonsterWaveTableRow>>	m_MonsterGroup = new Dictionary<int, List<MonsterWaveTableRow>>();
	protected List<int>								m_MonsterGroupKey = new  List<int>();
	protected float								m_fWaveTotalElapsedTime = 0.0f;
	/// <summary>
	/// Create indices of spawned key monsters in the current group; cleared whenever a new group
	/// starts.
	/// </summary>
	private HashSet<int> 							m_KeyMonster = new HashSet<int>();
	/// <summary>
	/// Create indices of spawned monsters whose data has _IsTargeting set and that have not begun
	/// dying; the wave clear waits for this set to empty.
	/// </summary>
	protected HashSet<int>							m_CreateMonsterIndex = new HashSet<int>();
	/// <summary>
	/// 메인 몬스터가 죽었는지 체크하는 변수.
	/// </summary>
	private bool									m_bKeyMonsterDead = false;
	
	/// <summary>
	/// Static, so pausing one manager pauses every instance; Awake pauses as well, so a caller must
	/// call Pause(false) after setting a wave.
	/// </summary>
	protected static bool							_Pause = true;
	public static event Action<BattleWaveTableRow, int>			_EventMonsterWaveEnd;	

	public static int								_StageWaveSize {get; protected set;}
	public int										_MonsterWave {get; protected set;}
	public int										_BattleWave {get; protected set;}
	public static int								_StageDifficult {get; protected set;}

	[HideInInspector]
	private DeckAI	aiDeck = null;


	/// <summary>
	/// Builds the static tables before any SetWave call looks up groups.
	/// </summary>
	void Awake()
	{
		aiDeck = DEFINE.Find<DeckAI>();
		InitWaveGroup();
		InitMonsterGroup();
		Pause(true);
	}

	void OnEnable()
	{
		BaseAction._EventBeginDead += EventUnitDead;
	}

	void OnDisable()
	{
		BaseAction._EventBeginDead -= EventUnitDead;
	}

	void Update()
	{
		if(_Pause) return;
		if(!GameManager._IsPlayAlive) return;

		foreach(KeyValuePair<int, CTime> kvp in m_MonsterWaveTime)
		{
			kvp.Value.Update();
		}

		m_fWaveTotalElapsedTime += Time.deltaTime;

		UpdateMonsterWave();
		CheckUpdateWave();
	}
	
	public static void Pause(bool tf)
	{
		_Pause = tf;
	}

	private void UpdateMonsterWave()
	{
		// Iterates a copy because rows are removed from m_MonsterWave inside the loop, which would
		// break a foreach over the list itself.
		MonsterWaveTableRow[] CachedArray = m_MonsterWave.ToArray();

		foreach(MonsterWaveTableRow m in CachedArray)
		{
			// A group without a timer spawns its rows at once.
			if(m_MonsterWaveTime.ContainsKey(m.m_MonsterGroup))
			{
				//지연시간이 있으면 해당 시간 체크를 더한다.
				if(m.m_StartTime > m_MonsterWaveTime[m.m_MonsterGroup]._Elapsed)
				{
					continue;
				}
			}

			// A nonzero m_LevelEqual keeps the row only at exactly that difficulty. A nonzero
			// m_LevelOver keeps it only when difficulty is at least that value, e.g. m_LevelOver 3
			// at difficulty 2 drops the row unspawned.
			if(m.m_LevelEqual != 0)
			{
				if(m.m_LevelEqual != _StageDifficult)
				{
					m_MonsterWave.Remove(m);
					continue;
				} // if(m.m_LevelEqual != _StageDifficult)
			} // if(m.m_LevelEqual != 0)
			
			if(m.m_LevelOver != 0)
			{
				if(m.m_LevelOver > _StageDifficult)
				{
					m_MonsterWave.Remove(m);
					continue;
				} // if(m.m_LevelOver > _StageDifficult)
			} // if(m.m_LevelOver != 0)

			// 몬스터 생성
			BaseAction act = PlayUnit(m.m_MonsterID, m.m_StartPosition, m.m_LevelTable, m.m_AddtionTable, _StageDifficult);
			if(act)
			{
				// Only targetable units are tracked, so untargetable spawns never hold back the
				// clear or count as key monsters.
				if(act._Data._IsTargeting)
				{
					m_CreateMonsterIndex.Add(act._CreateIndex);
					if(m.m_KeyMon != 0)
					{
						m_KeyMonster.Add(act._CreateIndex);
					} // if(m.m_KeyMon != 0)
				}
			}
			else
			{
				Debug.Log("wave monster is nothing : " + m.m_UniqueIndex + "/" + m.m_MonsterID);
			}

			// The row is removed whether or not the spawn succeeded, so a failed spawn is not
			// retried.
			m_MonsterWave.Remove(m);
		}
	}

	/// <summary>
	/// Wave 시간이 체크됬는지 확인한뒤 다음 웨이브로 진행할것인지 체크.
	/// </summary>
	private void CheckUpdateWave()
	{
		// The loop body runs at most once: each break falls through to start the next group, and
		// the return keeps the current group running.
		while(true)
		{
			//일단 다음 웨이브로 넘어갈 몬스터가 있으면 바로 진행할수 있도록 루틴을 비워준다.
			if(m_bKeyMonsterDead)
				break;

			//남은 몬스터가 없으면 다음 루틴을 시작할수 있도록 비워준다.
			if(m_MonsterWave.Count == 0 && m_CreateMonsterIndex.Count == 0)
			{
				break;
			}
			
			//delay가 남아 있으면 다음 루틴으로 넘어가지 않는다.
			if(CheckDelayTime())
				break;
			
			// Reached only when no key monster has died, something is still pending or alive, and
			// CheckDelayTime found no early-start row.
			return;
		}
		
		// After MWR_NEXT or MWR_ERROR nothing else happens this frame; new rows spawn from the
		// next Update.
		var result = StartNextMonsterWave();
		if(result == eMonsterWaveResult.MWR_END)
		{
			//이거 다살아잇으면 넘어가면 안됨.
			if(m_CreateMonsterIndex.Count == 0)
			{
				// With MWR_END the stage clears only once no tracked monster is alive; otherwise
				// the clear waits for a later frame in which the checks above pass again.
				WaveClear();
			}
		}
	}
	
	/// <summary>
	/// Pauses all managers and reports the first remaining battle wave row with the stage
	/// difficulty, or a new empty row with difficulty 0 when none remains.
	/// </summary>
	public void WaveClear()
	{
		Pause(true);
		if(_EventMonsterWaveEnd != null)
		{
			if(m_BattleWave.Count > 0)
				_EventMonsterWaveEnd(m_BattleWave[0], _StageDifficult);
			else
				_EventMonsterWaveEnd(new BattleWaveTableRow(), 0);
		}
	}
	
	/// <summary>
	/// Writes the level table, addition table and difficulty (as m_Enchant) onto the Clone result
	/// rather than onto the table row, then spawns it at x = pos, y = -180. Returns null when the
	/// card, the clone or the spawned object is missing.
	/// </summary>
	protected BaseAction	PlayUnit(int idx, float pos, int lvtable, int addtion, int difficult)
	{
		CardTableRow CachedCard = TableManager._CARD.GetRow(idx);
		if(null == CachedCard) return null;
		
		CardTableRow c = (CardTableRow)CachedCard.Clone();
		if(null == c) return null;
		
		c.m_LevelDataTable = lvtable;
		c.m_AddtionDataTable = addtion;
		c.m_Enchant = difficult;
		
		GameObject go = aiDeck.UseCard(c, new Vector3(pos, -180, 0));
		if(null == go) return null;

		return go.GetComponent<BaseAction>();
	}

	/// <summary>
	/// Handler for the static BaseAction._EventBeginDead, subscribed only while enabled; removing
	/// an index that is not in the set does nothing, so deaths of untracked units have no effect.
	/// </summary>
	protected void	EventUnitDead(BaseAction act)
	{
		if(null == act) return;

		m_CreateMonsterIndex.Remove(act._CreateIndex);

		if(m_KeyMonster.Contains(act._CreateIndex))
		{
			m_bKeyMonsterDead = true;
		} // if(m_KeyMonster.Contains(act._CreateIndex))
	}
	
	/// <summary>
	/// Pops the first key even when its group list is missing, so a key that gives MWR_ERROR is
	/// skipped for good.
	/// </summary>
	public	eMonsterWaveResult	StartNextMonsterWave()
	{
		if(m_MonsterGroupKey.Count == 0) return eMonsterWaveResult.MWR_END;

		_MonsterWave = m_MonsterGroupKey[0];
		m_MonsterGroupKey.RemoveAt(0);

		if(!m_MonsterGroup.ContainsKey(_MonsterWave))
		{
			return eMonsterWaveResult.MWR_ERROR;
		}

		foreach(MonsterWaveTableRow m in m_MonsterGroup[_MonsterWave])
		{
			m_MonsterWave.Add(m);
		}
		// Removed once activated, so CheckDelayTime and later pops see only groups that are still
		// waiting.
		m_MonsterGroup.Remove(_MonsterWave);

		if(m_MonsterWaveTime.ContainsKey(_MonsterWave))
		{
			m_MonsterWaveTime[_MonsterWave].Reset();
		}

		// Key tracking restarts with the new group, so a key death from the previous group no
		// longer forces an advance.
		m_KeyMonster.Clear();
		m_bKeyMonsterDead = false;

		return eMonsterWaveResult.MWR_NEXT;
	}

	/// <summary>
	/// 현재 체크중인 몬스터의 풀타임이 지나졌는지 체크.
	/// </summary>
	/// <returns><c>true</c> if the delay time has passed, <c>false</c> otherwise.</returns>
	private bool	CheckDelayTime()
	{
		// Returns true when any row of the next queued group triggers the predicate below, which
		// makes CheckUpdateWave start that group early; false when no group is queued.
		if(m_MonsterGroupKey.Count == 0) return false;

		var waveID = m_MonsterGroupKey[0];
		if(!m_MonsterGroup.ContainsKey(waveID))
			return false;
		
		int idx = m_MonsterGroup[waveID].FindIndex(CheckDelayTime);
		if(idx != -1) return true;

		return false;
	}

	/// <summary>
	/// Rows with m_DelayTimeMax 0 never trigger. With m_DelayTimeMax 5, the row triggers once the
	/// current group's (_MonsterWave) timer passes 5 seconds, provided the next group has a timer.
	/// </summary>
	private bool	CheckDelayTime(MonsterWaveTableRow p)
	{
		if(p.m_DelayTimeMax == 0) return false;
		
		if(m_MonsterGroupKey.Count == 0) return false;

		var waveID = m_MonsterGroupKey[0];
		if(!m_MonsterWaveTime.ContainsKey(waveID))
			return false;

		return (p.m_DelayTimeMax < m_MonsterWaveTime[_MonsterWave]._Elapsed);
	}

	public void	SetWave(int waveGroup, int startWave, int difficult)
	{
		if(waveGroup == 0) return;
		
		if(!m_DicBattleWave.ContainsKey(waveGroup)) return;
		
		m_BattleWave = new List<BattleWaveTableRow>(m_DicBattleWave[waveGroup]);
		// startWave must be between 0 and the group's row count or RemoveRange throws; e.g.
		// startWave 2 of 5 rows leaves the third row first.
		m_BattleWave.RemoveRange(0, startWave);

		HashSet<int> tmp = new HashSet<int>();

		// Runs once: only the first remaining battle wave's monster group is loaded, and a missing
		// group leaves the earlier monster state untouched.
		while(true)
		{
			if(m_BattleWave.Count == 0) break;

			BattleWaveTableRow bwtr = m_BattleWave[0];
			if(!m_DicMonsterWave.ContainsKey(bwtr.m_MonsterWaveGroup))
			{
				break;
			}

			// monster wavegroup
			m_MonsterWave.Clear();
			m_MonsterGroup.Clear();
			m_MonsterGroupKey.Clear();
			
			foreach(MonsterWaveTableRow m in m_DicMonsterWave[bwtr.m_MonsterWaveGroup])
			{
				if(!m_MonsterGroup.ContainsKey(m.m_MonsterGroup))
				{
					m_MonsterGroup.Add(m.m_MonsterGroup, new List<MonsterWaveTableRow>());
					m_MonsterGroupKey.Add(m.m_MonsterGroup);
					ResetMonsterWaveTime(m.m_MonsterGroup);
				}
				m_MonsterGroup[m.m_MonsterGroup].Add(m);
			
				// Each distinct monster ID is preloaded once, three pool objects at a time.
				if(!tmp.Contains(m.m_MonsterID))
				{
					tmp.Add(m.m_MonsterID);
					
					CardTableRow r = TableManager._CARD.GetRow(m.m_MonsterID);
					ResourceLoad(r, 3);
				}
			}
			
			break;
		} // while(true)
		
		_BattleWave = waveGroup;
		// Counts every battle wave in the group, including those skipped by startWave.
		_StageWaveSize = m_DicBattleWave[waveGroup].Count;
		_StageDifficult = difficult;

	}

	/// <summary>
	/// Loads a monster wave group directly, with no battle wave rows, stage size 1 and difficulty
	/// 0, so WaveClear later reports an empty row.
	/// </summary>
	public void	SetWave_Special(int waveGroup)
	{
		if(waveGroup == 0) return;
	
		m_BattleWave = new List<BattleWaveTableRow>();

		HashSet<int> tmp = new HashSet<int>();

			if(!m_DicMonsterWave.ContainsKey(waveGroup))
			{
				return;
			}

			// monster wavegroup
			m_MonsterWave.Clear();
			m_MonsterGroup.Clear();
			m_MonsterGroupKey.Clear();
			
			foreach(MonsterWaveTableRow m in m_DicMonsterWave[waveGroup])
			{
				if(!m_MonsterGroup.ContainsKey(m.m_MonsterGroup))
				{
					m_MonsterGroup.Add(m.m_MonsterGroup, new List<MonsterWaveTableRow>());
					m_MonsterGroupKey.Add(m.m_MonsterGroup);
					ResetMonsterWaveTime(m.m_MonsterGroup);
				}
				m_MonsterGroup[m.m_MonsterGroup].Add(m);
				
				if(!tmp.Contains(m.m_MonsterID))
				{
					tmp.Add(m.m_MonsterID);
					
					CardTableRow r = TableManager._CARD.GetRow(m.m_MonsterID);
					ResourceLoad(r, 3);
				}
			}
		
		_BattleWave = waveGroup;
		_StageWaveSize = 1;
		_StageDifficult = 0;
	}

	public void ResetMonsterWaveTime(int group)
	{
		if(!m_MonsterWaveTime.ContainsKey(group))
		{
			m_MonsterWaveTime.Add(group, new CTime());
		}
		m_MonsterWaveTime[group].Reset();
	}

	/// <summary>
	/// Builds the tables if needed; an unknown group counts as one wave.
	/// </summary>
	public static int GetWaveCount(int waveGroup)
	{
		InitWaveGroup();
		InitMonsterGroup();

		if(!m_DicBattleWave.ContainsKey(waveGroup)) return 1;
		
		return m_DicBattleWave[waveGroup].Count;
	}
	
	/// <summary>
	/// Builds only on the first call, since the dictionary then stays non-null; row order within a
	/// group follows the enumeration order of the table's m_Data values.
	/// </summary>
	private static void InitWaveGroup()
	{
		if(m_DicBattleWave != null) return;
		
		m_DicBattleWave = new Dictionary<int, List<BattleWaveTableRow>>();
		
		List<BattleWaveTableRow> cachedWaveList = new List<BattleWaveTableRow>(TableManager._BATTLE_WAVE.m_Data.Values);
		foreach(BattleWaveTableRow w in cachedWaveList)
		{
			if(!m_DicBattleWave.ContainsKey(w.m_GroupID))
			{
				m_DicBattleWave.Add(w.m_GroupID, new List<BattleWaveTableRow>());
			}
			m_DicBattleWave[w.m_GroupID].Add(w);
		}
	}

	private static void	InitMonsterGroup()
	{
		if(m_DicMonsterWave != null) return;

		m_DicMonsterWave = new Dictionary<int, List<MonsterWaveTableRow>>();

		List<MonsterWaveTableRow> cache = new List<MonsterWaveTableRow>(TableManager._MONSTER_WAVE.m_Data.Values);
		foreach(MonsterWaveTableRow w in cache)
		{
			if(!m_DicMonsterWave.ContainsKey(w.m_GroupID))
			{
				m_DicMonsterWave.Add(w.m_GroupID, new List<MonsterWaveTableRow>());
			}
			m_DicMonsterWave[w.m_GroupID].Add(w);
		}
	}

	/// <summary>
	/// Takes cnt objects from the pool before returning any, so cnt separate instances are
	/// requested together, then hands each back under the same resource key.
	/// </summary>
	public static void	ResourceLoad(CardTableRow tb, int cnt)
	{
		if(tb == null) return;
		
		List<GameObject> a = new List<GameObject>();
		for(int i = 0; i < cnt; ++i)
		{
			GameObject go = GameObjectPool.instance.GetGameObject(tb.m_ResourceTable);
			a.Add(go);
		}
		
		foreach(GameObject go in a)
		{
			GameObjectPool.instance.ReturnObject(tb.m_ResourceTable, go.gameObject);
		}
	}
}
