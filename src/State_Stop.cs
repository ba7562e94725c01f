/*
 * Freeze state created per use with a duration. Entering restarts the timer and stops the unit's
 * animation. Once the timer finishes, the update removes the global stop state and returns the
 * unit to its previous state.
 */
using UnityEngine;

/// <summary>
/// 정지하기
/// </summary>
public class State_Stop : State<BaseAction>  
{
	private static State_Stop s_this;
	
	private LcTimer m_tmStopTime = new LcTimer();
	

	private State_Stop(float time)
	{
		m_tmStopTime.Set(time, true); 
	}
	
	static State_Stop()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Stop instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Stop(0f);		
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Stop New(float time)
	{
		return new State_Stop(time);
	}

	public override void Enter(BaseAction act) 
	{
		m_tmStopTime.Reset();
		
		act._Ani.Stop();
	}
	
	public override void Execute(BaseAction act) 
	{
		m_tmStopTime.Update();
		
		if(!m_tmStopTime.IsProgress())
		{
			act._StateMachine.RemoveGlobalState(State_Stop._Name);
			act.ReturnState();
		}
	}
}
