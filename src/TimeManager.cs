using UnityEngine;
using System.Collections.Generic;
// 게임이나 시간을 멈추는 클레스

public class TimeManager 
{
	public const float DEFALUT_TIME_SCALE = 1.0f;

	// 게임을 일시정지
	// 게임만 일시정지
	// msg로 빽업해서 일시정지를 풀어줄수 있다. 
	// 만약 TimeScale을 정한다면 자신이 일시정지를 푼다고 게임이 재생되지 않기 때문에 TimeScale을 저장하고 있는다.
	static private HashSet<string> m_GamePause = new HashSet<string>();
	/// <summary>
	/// True only when neither game pauses nor time pauses are held.
	/// </summary>
	static public bool _IsGameAlive
	{
		get
		{
			return (m_GamePause.Count == 0 && m_TimePause.Count == 0);
		}
	}

	// 시간멈추는 플레그
	static private HashSet<string> m_TimePause = new HashSet<string>();
	static public bool _IsTimePause
	{
		get
		{
			return (m_TimePause.Count > 0);
		}
	}

	// pause 총 숫자
	static public int _PauseCount
	{
		get
		{
			return (m_GamePause.Count + m_TimePause.Count);
		}
	}



	// 타임스케일 (기본값 1.0f)
	static private float m_fTimeScale = DEFALUT_TIME_SCALE;

	static public void TimePause(string msg, bool tf)
	{
		if(tf)
			m_TimePause.Add(msg);
		else
			m_TimePause.Remove(msg);

	    // Several callers can stop time at once, each under its own key. Time resumes at the
	    // stored scale only when the last key is removed, so one caller releasing its pause cannot
	    // restart time that another still holds.
	    Time.timeScale = (m_TimePause.Count == 0 ? m_fTimeScale : 0.0f);
	}

	static public void GamePause(string msg, bool tf)
	{	
		if(tf)
			m_GamePause.Add(msg);
		else
			m_GamePause.Remove(msg);
	}

	/// <summary>
	/// The scale is also kept in m_fTimeScale so TimePause can restore it after the last time pause
	/// is released.
	/// </summary>
	static public void TimeScale(float time = DEFALUT_TIME_SCALE)
	{
		m_fTimeScale = time;
		Time.timeScale = (m_TimePause.Count == 0 ? m_fTimeScale : 0.0f);
	}
}
