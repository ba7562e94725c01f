/*
 * Stun state created per use with a duration. Entering restarts the timer, keeps the stun effect
 * and plays the stun clip. When the timer finishes, the update removes the global stun state and
 * returns to the previous state.
 */
using UnityEngine;

/// <summary>
/// 스턴 상태
/// </summary>
public class State_Stun : State<BaseAction>  
{
	private static State_Stun s_this;
	
	private LcTimer m_tmStunTime = new LcTimer();
	
	private EffectBase m_Effect;

	
	
	private State_Stun(float time) 
	{
		m_tmStunTime.Set(time, true); 
	}
	
	static State_Stun()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Stun instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Stun(0f);		
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Stun New(float time)
	{
		return new State_Stun(time);
	}
	
	
	
	
	public override void Enter(BaseAction act) 
	{
		m_tmStunTime.Reset();
		
		// The effect is kept so Exit can hide it; unlike sleep, damage does not end a stun early.
		m_Effect = M2Effect.Play("STUN", act);
		
		act._Ani.PlayAni("stn");
	}
	
	public override void Execute(BaseAction act) 
	{
		m_tmStunTime.Update();
		
		if(!m_tmStunTime.IsProgress())
		{
			act._StateMachine.RemoveGlobalState(State_Stun._Name);
			act.ReturnState();
		}
	}
	
	public override void Exit(BaseAction act) 
	{
		// 숨기기
		if(null != m_Effect)
		{
			m_Effect.Hide();
		}
	}
}
