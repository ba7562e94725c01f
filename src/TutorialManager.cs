using UnityEngine;
using System.Collections.Generic;

public class TutorialManager 
{
	// 새로운 튜토리얼 상태가 추가되면 이곳에 클라이언트 요구에 따라 리스트를 추가한다.
	// 1회 플레그와 1회 플레그를 확인하는 키가 생겨남
	public enum eTutorial
	{
		BEGIN = 1,					// 시작
		S2_BEGIN_SCENARIO,			
		S2_SCENARIO_READY_GET_COUPON_CARD,
		S2_SCENARIO_CONTINUE_MESSAGE,
		S2_TOWN_START_CARD_GET,
		S2_TOWN_GET_FIRST_HERO_CARD,
		S2_TOWN_DECK_CHANGE,
		S2_TOWN_READY_ENCHANT,
		S2_TOWN_START_ENCHANT,
		S2_TOWN_END_ENCHANT,
		S2_TOWN_READY_BATTLE_FIELD,
		S2_TOWN_START_BATTLE_FIELD,

		LAST,						// 마지막
		UNKNOWN = 0,				// 튜토리얼이 없는 상태라면
	}

	// 튜토리얼 상태
	public enum eTutorialState
	{
		NONE = 0,					// NE는 할 필요가 없는 상태 (완료되었거나 할 필요가 없는 상태)
		START,						// 시작
		CLEAR						// READY 상태는 없으므로 
	}

	// 튜토리얼 테이블 데이터
	static TutorialTableRow m_Data = null;
	static public TutorialTableRow _Data
	{
		get
		{
			if(null == m_Data)
			{
				m_Data = TableManager._TUTORIAL.GetRow(1);
			}
			return	m_Data;
		}
	}

	// 튜토리얼 상태
	static private Dictionary< eTutorial, eTutorialState > m_Tutorial = new Dictionary<eTutorial, eTutorialState>();	

	static private string TUTORIAL_KEY = "TUTORIAL_";

	static public void Initialize(long memberno)
	{
		// Keys are per member, so several accounts on one device keep separate progress. For
		// member 42, BEGIN is stored under "TUTORIAL_42BEGIN".
		TUTORIAL_KEY = "TUTORIAL_" + memberno.ToString();
		m_Tutorial.Clear();
	}


	// 튜토리얼 시작
	static public void StartTutorial(eTutorial e)
	{
		// Only refreshes a cache entry that is already loaded. Otherwise the next IsTutorial call
		// reads the value written below.
		if(m_Tutorial.ContainsKey(e)) m_Tutorial[e] = eTutorialState.START;
		
		// 가입자 / 유저 번호를 붙인다
		string key = TUTORIAL_KEY + e.ToString();
		PlayerPrefs.SetInt (key, 1);
	}

	// 튜토리얼 완료
	static public void ClearTutorial(eTutorial e)
	{
		if(m_Tutorial.ContainsKey(e)) m_Tutorial[e] = eTutorialState.CLEAR;

		// 가입자 / 유저 번호를 붙인다
		string key = TUTORIAL_KEY + e.ToString();
		PlayerPrefs.SetInt (key, 2);
	}

	// 튜토리얼이 있는지
	static public bool IsTutorial( eTutorial e )
	{
		// 해당 튜토리얼이 데이터에 없다면 튜토리얼 상태를 얻어 옴 
		if(!m_Tutorial.ContainsKey(e))
		{	
			// 가입자 / 유저 번호를 붙인다
			string key = TUTORIAL_KEY + e.ToString();
			// Loaded lazily from PlayerPrefs on the first query and cached after that. A missing
			// key reads as 0 (NONE). The stored values are 1 for START and 2 for CLEAR.
			m_Tutorial.Add(e, (eTutorialState) PlayerPrefs.GetInt(key, 0));
		}

		return m_Tutorial[e] == eTutorialState.START;
	}

	static public bool IsClearTutorial( eTutorial e )
	{
		string key = TUTORIAL_KEY + e.ToString();
		// Reads storage directly rather than the cache, so this reflects ClearTutorial even after
		// ResetTutorial.
		return ( PlayerPrefs.GetInt(key, 0) == (int)eTutorialState.CLEAR );
	}

	static public eTutorialState TutorialState( eTutorial e )
	{
		string key = TUTORIAL_KEY + e.ToString();
		return (eTutorialState) PlayerPrefs.GetInt(key, 0);
	}


	// 드래그 튜토리얼 Stage 인지 체크
	static public bool IsDragTutorialStage(int stageidx)
	{
		string[] list = _Data.m_Drag_Tutorial_Stage.Split ( '/' );
		// Matches whole tokens of the slash list. With "3/12", stage 12 matches and stage 1 does
		// not.
		int idx = System.Array.FindIndex(list, rhs => rhs == stageidx.ToString() );
		return ( idx != -1 );
	}

	// 보호 튜토리얼 Stage 인지 체크
	static public bool IsProtetedTargetTutorialStage(int stageidx)
	{
		string[] list = _Data.m_DefenceEffect_Tutorial_Stage.Split ( '/' );
		int idx = System.Array.FindIndex(list, rhs => rhs == stageidx.ToString() );
		return ( idx != -1 );
	}


	// 튜토리얼 상태 리셋
	// 튜토리얼은 1회만 출력됨을 강력하게 체크하지 않는다.
	// 스테이지가 클리어가 되거나 스테이지 재시작시 호출해준다면
	// eTutorial.BEGIN 화면부터 다시 보여줄수 있음
	static public void ResetTutorial()
	{
		// Empties only the in-memory cache. Saved PlayerPrefs values are kept and are read again
		// on the next query.
		m_Tutorial.Clear();
	}

	// 모든 튜토리얼 삭제 후 상태 리셋
	static public void DeleteAllTutorial()
	{
		// Covers BEGIN through the entry before LAST, so new enum values must be placed before
		// LAST to be deleted here.
		for(eTutorial idx = eTutorial.BEGIN ; idx < eTutorial.LAST ; ++idx)
		{
			string key = TUTORIAL_KEY + idx.ToString();
			PlayerPrefs.DeleteKey(key);
		}

		m_Tutorial.Clear();
	}

	// 로그인 튜토리얼 시퀀스가 끝났는지 체크
	static public bool _IsLoginTutorial
	{
		get
		{
			// 시나리오가 수행 중
			if(	IsTutorial( eTutorial.S2_BEGIN_SCENARIO ) ||
				IsTutorial( eTutorial.S2_SCENARIO_CONTINUE_MESSAGE ) ||
				IsTutorial( eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD ) ||
				IsTutorial( eTutorial.S2_TOWN_START_CARD_GET ) ||
				IsTutorial( eTutorial.S2_TOWN_GET_FIRST_HERO_CARD ) ||
				IsTutorial( eTutorial.S2_TOWN_START_ENCHANT ) ||
				IsTutorial( eTutorial.S2_TOWN_START_BATTLE_FIELD )	)
			{
				return true;
			}

			return false;
		}
	}
}
