using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 웨이브 셋팅을 하고 유닛을 지속적으로 보낸다.
/// </summary>
public class WaveManager : MonoBehaviour
{
	#region 공개 참조 변수들

	public event System.Action< int, int > _EventNextWave;
	public System.Action< float > _EventWaveEnd;

	#endregion

	#region 내부 참조 변수들

	// 대표한개를 웨이브 매니저로 한다.
	static	WaveManager s_this = null;

	DeckAI		aiDeck;
	protected int			m_nMaxWaveID = 0;			// 최대 웨이브 ID
	protected int			m_nWaveID = 100;				// 처음 웨이브(테이블 ID가 아니라 그루피드 개념)
	protected bool		m_bPause;

	protected float		m_fElapsedTime;
	protected float		m_fWaveElapsedTime;		// 웨이브의 경과 시간


	protected List< WaveTableRow >	m_Waves = new List< WaveTableRow >();		// 대상 웨이브 단위로 뭉침
	protected Dictionary< int, List< WaveTableRow > > m_GroupIDs = new Dictionary< int, List< WaveTableRow > >();	// 그룹테이블에서 현재 재생할 Waves를 추출함

	// 반복되는 페턴
	protected Dictionary< int, WaveTableRow >	m_LoopWaves = new Dictionary< int, WaveTableRow >();	// UnitDead 쪽에서 사용하기 위함

	#endregion

	// 이게 지들이 끄는 코드임. 온오프임
	public void Pause(bool tf)
	{
		m_bPause = tf;
	}
		
	public static WaveManager instance 
	{
		get 
		{
			// Reuses a WaveManager already in the scene. A new GameObject is created only if none
			// exists.
			if (null == s_this) 
			{
				s_this = Object.FindObjectOfType (typeof(WaveManager)) as WaveManager;
			}
			
			if (null == s_this) 
			{
				GameObject obj = new GameObject (typeof(WaveManager).ToString ());
				s_this = obj.AddComponent<WaveManager>();
			}
			
			return s_this;
		}
	}

	public int _WaveID
	{
		get
		{
			return m_nWaveID;
		}
	}

	public int _MaxWaveID
	{
		get
		{
			return m_nMaxWaveID;
		}
	}

	public void InitWave(int groupID)
	{		
		m_LoopWaves.Clear();
		m_GroupIDs.Clear();
		m_fElapsedTime = 0;
		m_fWaveElapsedTime = 0;

		TableManager._WAVE.TryGetValue( groupID, out m_Waves );
		if(null == m_Waves)	
			m_Waves = new List< WaveTableRow >();


		HashSet< int > findsamecard = new HashSet<int>();
		foreach(var wavedata in m_Waves)
		{
			if(null == wavedata )	continue;

			// m_nWaveID starts at 100, so the first wave is the lowest table wave ID below that
			// ceiling.
			m_nWaveID = Mathf.Min(wavedata.m_WaveID, m_nWaveID);	// 웨이브 ID는 제일 낮은 것으로 갱신
			m_nMaxWaveID = Mathf.Max( wavedata.m_WaveID, m_nMaxWaveID );

			// 그룹핑
			if( !m_GroupIDs.ContainsKey( wavedata.m_WaveID ) )
				m_GroupIDs.Add( wavedata.m_WaveID, new List<WaveTableRow>() );
			// Rows are grouped by wave ID. Each group is played when m_nWaveID reaches it and is
			// removed once it is finished.
			m_GroupIDs[ wavedata.m_WaveID ].Add( wavedata );


			// 유닛 리소스 캐시업
			if(!findsamecard.Contains(wavedata.m_CardID))
			{
				findsamecard.Add(wavedata.m_CardID );

				// 리소스를 생성하고 폐기시킴 - 그래야지 캐싱이 되며 캐싱은 Scene 로딩에서 처리하도록 한다.
				ResourceLoad( TableManager._CARD.GetRow( wavedata.m_CardID ), 3 );
			}
		}

		// 다음웨이브로 넘어감 
		if(null != _EventNextWave)
			_EventNextWave( m_nWaveID , _MaxWaveID );
	}

	void Awake()
	{
		// 유닛 관리를 하는 덱매니저 찾음
		aiDeck = DEFINE.Find< DeckAI >();	
	}

	void OnDisable()
	{
		// Drops all subscribers when disabled, so listeners must subscribe again after
		// re-enabling.
		_EventWaveEnd = null;
		_EventNextWave = null;
	}

	// 그려되지 되고 있는 그룹 ID  (1_1 처럼 플라레이 하고 있는 대상만 출력됨)
	protected List< WaveTableRow > _PlayWave
	{
		get
		{
			if(m_GroupIDs.ContainsKey( m_nWaveID ))
			{
				return m_GroupIDs[ m_nWaveID ];
			}
			else
			{
				// Returns a fresh empty list when no group is current, so Add or Remove on it has
				// no lasting effect.
				return new List<WaveTableRow>();
			}
		}
	}

	void Update()
	{
		if( false == GameManager._IsPlayAlive)
			return;

		if(m_bPause)
			return;

		m_fElapsedTime += Time.deltaTime;
		m_fWaveElapsedTime += Time.deltaTime;
		
		// 출력 시간이 맞는 대상을 찾는다.
		List< WaveTableRow > findlist = _PlayWave.FindAll( FindTime );

		// 가저온 데이터를 출력한다.
		// 출력된 데이터는 리스트에서 뺀다. 즉 플레이가 된 유닛은 빼도 무방함
		foreach( var wave in findlist )
		{
			// 영웅 출력
            BaseAction play = PlayUnit( wave.m_CardID, wave.m_SummonPosition, wave.m_AddtionTable );

			// 반복을 사용한다면 
			if(wave.m_LoopCount > 0 && play)
			{
				play._Ani._EventDeadEnd += EventUnitDead;
				// Keyed by the unit's create index so its death can find this entry. The clone
				// lets the loop count and delay change without touching the table row.
				m_LoopWaves.Add( play._CreateIndex, wave.Clone() as WaveTableRow );
			}

			// 플레이 순위에서 삭제 ( 웨이브는 실제 사라지지 않고 캐싱된다 )
			_PlayWave.Remove( wave  );
		}

	}

	// 반복 페턴에서 유닛이 사망하면 이쪽으로 내려옴
	void EventUnitDead(object obj)
	{
		// 유닛 출력 인덱스를 바탕으로 다시 PlayWave에 넣는다.
		BaseAction unit = obj as BaseAction;
		if(null == unit)	return;

		// 사망체크 구독 해지
		unit._Ani._EventDeadEnd -= EventUnitDead;
		// 반복 페턴 테이블에 데이타가 있는지 확인 없다면 취소
		if(!m_LoopWaves.ContainsKey(unit._CreateIndex))	return;
		// 반복 페턴 겟!
		WaveTableRow youngman = m_LoopWaves[unit._CreateIndex]; 

		// Respawn time is measured on the current wave clock. If the wave elapsed time is 20 and
		// m_LoopTime is 5, the row fires again at 25.
		youngman.m_DelayTime = m_fWaveElapsedTime + youngman.m_LoopTime;           // 반복을 참조해서 출력시간 갱신
		youngman.m_LoopCount--;     // 반복을 1회 빼줌
		_PlayWave.Add( youngman );	// PlayWave에 포함
		// Removing the entry after re-queuing keeps the loop alive until m_LoopCount runs out at
		// 0.
		m_LoopWaves.Remove(unit._CreateIndex);	// 플레이 리스트에서 현재 생성리스트 지움
	}

	void LateUpdate()
	{
		if( false == GameManager._IsPlayAlive)
			return;

		// 플레이 하는 유닛
		BaseAction	find_aliveunit = BaseAction._TARGET_LIST.Find(FindAliveUnit);

		// 플레이 아이템과 유닛이 없다면 웨이브 종료 
		if(find_aliveunit == null && _PlayWave.Count == 0 && m_LoopWaves.Count == 0 )
		{
			// A wave ends only when no AI-side unit is alive, no row is pending, and no looping
			// unit is awaiting respawn.
			m_GroupIDs.Remove(m_nWaveID);
			NextWave(m_nWaveID);
		}
	}

	// 다음 웨이브 처리
	void NextWave(int wave)
	{
		// 웨이브 처리가 할 게 남았는지 남았다면 다음 웨이브 전송
		if( m_GroupIDs.ContainsKey( wave + 1 ) )
		{
			// Waves advance by consecutive ID, so a gap in the table IDs ends the stage at the
			// gap. The wave clock restarts while m_fElapsedTime keeps running.
			m_nWaveID = wave + 1;
			m_fWaveElapsedTime = 0;

			if(null != _EventNextWave)
			    _EventNextWave( m_nWaveID , _MaxWaveID );
		}
		else	// 할 게 없다면 Stage Event 넘기기
		{
            // 이부분이 사실상 스테이지 종료 체크입니다.
			if(null != _EventWaveEnd)
			    _EventWaveEnd( m_fElapsedTime );
		}
	}

	// AI 진영 유닛인지 확인
	public bool FindAliveUnit( BaseAction a )
	{
		return a._Data._Alliance == aiDeck._Alliance ;
	}

	// 삽입 할 타이밍을 찾음
	public bool FindTime( WaveTableRow a )
	{
		return ( a.m_DelayTime <= m_fWaveElapsedTime );
	}

	protected BaseAction PlayUnit( int idx, float pos, int addtion )
	{
		// 덱 매니저의 돌아간 row로 출력
		CardTableRow data = TableManager._CARD.GetRow( idx ).Clone() as CardTableRow;
		data.m_AddtionDataTable = addtion;

        // Units spawn at the table's x position with a fixed y of -180.
        Vector3 vec_position = new Vector3(pos, -180f, 0f);
        GameObject obj = aiDeck.UseCard(data, vec_position);
		
		if(null == obj)	return null;

		return obj.GetComponent< BaseAction >();
	}

	public static void ResourceLoad(CardTableRow tb, int cnt) 
	{
		if( null == tb )	return;

		List< GameObject > arrobj = new List<GameObject>();
		for(int i =0; i < cnt; ++ i)
			arrobj.Add( GameObjectPool.instance.GetGameObject( tb.m_ResourceTable ) );

		foreach( var e in arrobj )
			GameObjectPool.instance.ReturnObject( tb.m_ResourceTable, e.gameObject );
	}
}
