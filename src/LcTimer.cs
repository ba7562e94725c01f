/*
 * Counts elapsed seconds toward a set time and raises _EventFinish when it is reached. The owner
 * calls either Update, which adds Time.deltaTime, or FixedUpdate, which adds real time since
 * m_fLastTime. Both pass to UpdateTime, which either wraps and counts a loop or fires the finish
 * event once until Reset.
 */
using UnityEngine;
using System;

public class LcTimer
{
	private float m_fElapsed ;
	private float m_fSetTime;
	private float m_fLastTime;
	
	private bool m_bLoop; // Loop tf
	private int m_nLoopCount;
	
	private bool m_bPlay = true;
	private bool m_bEndEvent = true;
	
	public event Action _EventFinish;


	public LcTimer() {}
	
	public LcTimer(float fTime) {
		m_fSetTime = fTime;
	}
	
	public LcTimer(float fTime, bool bStartOn) {
		m_fSetTime = fTime;
		// Starting on sets elapsed to the full time, so remain is 0 and the next update fires
		// _EventFinish.
		m_fElapsed = bStartOn ? fTime : 0;
	}
		
	public LcTimer(float fTime, bool bStartOn, bool loop) {
		m_fSetTime = fTime;
		m_fElapsed = bStartOn ? fTime : 0;
		m_bLoop = loop;
	}
	
	
	public static LcTimer StartTimer(float fTime) {
		return new LcTimer(fTime, true);
	}
	
	public static LcTimer LoopTimer(float fTime) {
		return new LcTimer(fTime , false, true );
	}
	
	public bool _pause {
		get {return !m_bPlay;}
	}
	
	public float remain 
	{
		get 
		{
			float f = m_fSetTime - m_fElapsed;
			return f > 0 ? f : 0;
		}
	}

	public float elapsed
	{
		get {return m_fElapsed;}
	}
	
	public float settime
	{
		get {return m_fSetTime;}
	}

	public int loopcount
	{
		get {return m_nLoopCount;}
	}
	
	public void Update()
	{
		if(!m_bPlay) {
			return;
		}
		
		m_fElapsed += Time.deltaTime;
		UpdateTime();
	} 
	
	public void FixedUpdate()
	{
		if(!m_bPlay) {
			return;
		}
		
		// Constructors leave m_fLastTime at 0, so UpdateLastTime, Pause, Reset or Set with reset
		// should run before the first call; otherwise the whole time since startup is added.
		m_fElapsed += Time.realtimeSinceStartup - m_fLastTime;
		m_fLastTime = Time.realtimeSinceStartup;
		UpdateTime();
	}
	 
	private void UpdateTime()
	{
		if(m_fSetTime == 0) {
			return;
		}
		
		if(m_fElapsed >= m_fSetTime) 
		{
			if(m_bLoop) 
			{
				// Only one period is taken off per call: a set time of 2 and elapsed 2.3 leave
				// 0.3.
				m_fElapsed -= m_fSetTime;
				m_fElapsed = m_fElapsed > 0 ? m_fElapsed : 0;
				m_nLoopCount ++;

				if(_EventFinish != null) 
				{
					_EventFinish();
				}
			}
			else if(m_bEndEvent) 
			{
				m_bEndEvent = false;
				
				if(_EventFinish != null) 
				{
					_EventFinish();
				}
			}
		}
	}
	
	public void UpdateLastTime()
	{
		m_fLastTime = Time.realtimeSinceStartup;
	}
	
	public void Pause(bool tf) 
	{
		m_bPlay = !tf;
		// Refreshing m_fLastTime keeps paused time out of the next FixedUpdate.
		m_fLastTime = Time.realtimeSinceStartup;
	}

	public void Loop(bool tf)
	{
		m_bLoop = tf;
	}	
	
	public bool IsProgress()
	{
		return m_fElapsed < m_fSetTime;
	}

	public bool IsProgress(float fOffset)
	{
		return m_fElapsed < m_fSetTime - fOffset;
	}
	
	public void AddSetTime( float fTime)
	{
		m_fSetTime += fTime;
	}
	
	public void DecreaseElapsed( float fTime)
	{
		m_fElapsed -= fTime;

		m_fElapsed = m_fElapsed < 0 ? 0 : m_fElapsed;
	}

	public void Ready()
	{
		m_fElapsed = m_fSetTime;
	}
	
	public void Set(float fTime)
	{
		Set(fTime, false);
	}
	
	public void Set(float fTime, bool reset)
	{
		m_fSetTime = fTime;
		
		if(reset) {
			m_fElapsed = 0;
			m_fLastTime = Time.realtimeSinceStartup;
		}
	}
	
	public void Reset()
	{
		m_fElapsed = 0;
		m_bPlay = true;
		m_bEndEvent = true;
		// Also turns looping off, but keeps the loop count.
		m_bLoop = false;
		
		m_fLastTime = Time.realtimeSinceStartup;
	}
	
	public float ReverseElapsed()
	{
		return m_fSetTime - m_fElapsed;
	}
	
	public float ReverseElapsedNormal()
	{
	    return m_fElapsed / m_fSetTime ;
	}

	public float ReverseElapsedNormal(float fOffset)
	{
		return m_fElapsed / (m_fSetTime-fOffset);
	}

	
	public float ElapsedNormal()
	{
		// Fraction remaining: a set time of 4 and elapsed 1 give 0.75, while ReverseElapsedNormal
		// gives 0.25.
		return 1 - (float)(m_fElapsed/m_fSetTime) ;
	}
	
	public float ElapsedNormal(float fOffset)
	{
		return 1 - m_fElapsed/(m_fSetTime - fOffset) ;
	}

}
