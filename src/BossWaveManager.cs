/*
 * Runs a boss stage as a sequence of numbered waves, spawning each row through the AI deck once
 * the wave timer reaches the row's delay. InitWave groups one table group's rows by wave ID and
 * sets the starting and maximum IDs. Update spawns due rows, and EventUnitDead re-queues rows with
 * a loop count after their unit's death animation ends. LateUpdate moves to wave ID plus one when
 * no AI-alliance unit remains and nothing is pending, or reports total elapsed time through
 * _EventWaveEnd when that ID has no rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BossWaveManager : MonoBehaviour
{
	/// <summary>
	/// Plain delegate field, cleared along with _EventNextWave in OnDisable, so listeners must
	/// subscribe again after a re-enable.
	/// </summary>
	public Action<float>	_EventWaveEnd = null;
	public event Action<int,int>	_EventNextWave = null;
	
	protected int						m_nWaveID = 100;
	protected int						m_nMaxWaveID = 0;
	protected List<BossWaveTableRow>	m_Waves = new List<BossWaveTableRow>();
	protected Dictionary<int, List<BossWaveTableRow>>	m_GroupIDs = new Dictionary<int, List<BossWaveTableRow>>();
	/// <summary>
	/// Clones of looping rows keyed by the create index of the live unit they spawned; a wave
	/// cannot end while any remain.
	/// </summary>
	protected Dictionary<int, BossWaveTableRow>			m_LoopWaves = new Dictionary<int, BossWaveTableRow>();
	protected float						m_fElapsedTime = 0f;
	protected float						m_fWaveElapsedTime = 0f;

	private static BossWaveManager  	s_this = null;
	protected int					_StageDifficult {get; set;}
	private DeckAI aiDeck;

	/// <summary>
	/// Returns an instance found in the scene, or creates a new GameObject carrying one when none
	/// exists.
	/// </summary>
	public static BossWaveManager	instance
	{
		get
		{
			if(null == s_this)
			{
				s_this = FindObjectOfType(typeof (BossWaveManager)) as BossWaveManager;
			}
			if(null == s_this)
			{
				GameObject go = new GameObject(typeof(BossWaveManager).ToString());
				s_this = go.AddComponent<BossWaveManager>();
			}
			return s_this;
		}
	}
	
	public int	_WaveID { get{return m_nWaveID;}	}
	public int	_MaxWaveID { get{return m_nMaxWaveID;}	}

	public void InitWave(int groupID, int difficult)
	{
		m_LoopWaves.Clear();
		m_GroupIDs.Clear();
		m_fElapsedTime = 0f;
		m_fWaveElapsedTime = 0f;
		// The start begins at 100 and takes the smallest wave ID found: IDs 1 to 3 give start 1
		// and maximum 3, but IDs 101 to 103 leave the start at 100.
		m_nWaveID = 100;
		m_nMaxWaveID = 0;
		
		// A missing group gives an empty list, so the wave stays at 100 and the stage ends at the
		// first LateUpdate with no AI-alliance unit alive.
		TableManager._BOSS_WAVE.TryGetValue(groupID, out m_Waves);
		if(null == m_Waves) m_Waves = new List<BossWaveTableRow>();

		_StageDifficult = difficult;

		HashSet<int> tmp = new HashSet<int>();

		foreach(BossWaveTableRow r in m_Waves)
		{
			if(null == r) continue;
			
			// m_nWaveID and m_nMaxWaveID are reset above, so values from an earlier group do not
			// carry over.
			m_nWaveID = Mathf.Min(r.m_WaveID, m_nWaveID);
			m_nMaxWaveID = Mathf.Max(r.m_WaveID, m_nMaxWaveID);
			if(!m_GroupIDs.ContainsKey(r.m_WaveID))
			{
				m_GroupIDs.Add(r.m_WaveID, new List<BossWaveTableRow>());
			}
			
			m_GroupIDs[r.m_WaveID].Add(r);

			if(!tmp.Contains(r.m_CardID))
			{
				tmp.Add(r.m_CardID);
				ResourceLoad(TableManager._CARD.GetRow(r.m_CardID), 3);
			}
		}

		if(_EventNextWave != null)
		{
			_EventNextWave(m_nWaveID, _MaxWaveID);
		}
	}
	
	void	Awake()
	{
		aiDeck = DEFINE.Find<DeckAI>();
	}
	void	OnDisable()
	{
		_EventWaveEnd = null;
		_EventNextWave = null;
	}

	protected List<BossWaveTableRow> _PlayWave
	{
		get
		{
			// Returns the stored list itself, so Remove and Add through this property change
			// m_GroupIDs; for a missing ID each call returns a new list, so changes to it are
			// lost.
			if(!m_GroupIDs.ContainsKey(m_nWaveID))
				return new List<BossWaveTableRow>();
			return m_GroupIDs[m_nWaveID];
		}
	}
	
	void	Update()
	{
		if(!GameManager._IsPlayAlive) return;
		
		m_fElapsedTime += Time.deltaTime;
		m_fWaveElapsedTime += Time.deltaTime;
		
		// FindAll builds a separate list, so removing spawned rows from _PlayWave inside the loop
		// is allowed.
		List<BossWaveTableRow> cachedWaveList = _PlayWave.FindAll(FindTime);
		foreach(BossWaveTableRow r in cachedWaveList)
		{
			BaseAction a = PlayUnit(r.m_CardID, r.m_SummonPosition, r.m_LevelTable, r.m_AddtionTable, _StageDifficult);
			// Looping units report back through their own death-end event, and the clone is stored
			// under the unit's create index.
			if(r.m_LoopCount > 0 && a)
			{
				a._Ani._EventDeadEnd += EventUnitDead;
				m_LoopWaves.Add(a._CreateIndex, (BossWaveTableRow)r.Clone());
			}
			_PlayWave.Remove(r);
		}
	}
	
	void	EventUnitDead(object obj)
	{
		BaseAction a = obj as BaseAction;
		if(null == a) return;
		
		a._Ani._EventDeadEnd -= EventUnitDead;

		if(!m_LoopWaves.ContainsKey(a._CreateIndex)) return;

		BossWaveTableRow r = m_LoopWaves[a._CreateIndex];
		// Re-queues the row m_LoopTime seconds after now on the wave timer: at 12 s with loop time
		// 5 it spawns at 17 s. A count of 1 drops to 0, so that spawn is not looped again.
		r.m_DelayTime = m_fWaveElapsedTime + r.m_LoopTime;
		r.m_LoopCount--;
		_PlayWave.Add(r);
		m_LoopWaves.Remove(a._CreateIndex);
	}
	
	void	LateUpdate()
	{
		if(!GameManager._IsPlayAlive) return;

		// The wave ends only when the target list holds no unit of the AI deck's alliance, no row
		// is waiting, and no looping unit is waiting to re-spawn.
		if(null == BaseAction._TARGET_LIST.Find(FindAliveUnit) && _PlayWave.Count == 0 && m_LoopWaves.Count == 0)
		{
			m_GroupIDs.Remove(m_nWaveID);
			NextWave(m_nWaveID);
		}
	}
	
	/// <summary>
	/// Only the exact next ID counts: with waves 1 and 3, finishing wave 1 ends the stage.
	/// </summary>
	private void	NextWave(int wave)
	{
		if(m_GroupIDs.ContainsKey(wave + 1))
		{
			m_nWaveID = wave + 1;
			m_fWaveElapsedTime = 0f;
			if(_EventNextWave != null)
			{
				_EventNextWave(m_nWaveID, _MaxWaveID);
			}
		}
		else
		{
			if(_EventWaveEnd != null)
			{
				_EventWaveEnd(m_fElapsedTime);
			}
		}
	}
	public bool	FindAliveUnit(BaseAction a)	// 살아있는 적 찾기용
	{
		return a._Data._Alliance == aiDeck._Alliance;
	}
	public bool FindTime(BossWaveTableRow a)
	{
		return a.m_DelayTime <= m_fWaveElapsedTime;
	}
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
