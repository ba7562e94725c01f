/*
 * Sleep state created per use with a duration. Entering starts the timer, plays the sleep effect
 * and stun clip, and listens for damage and animation changes. Sleep ends when the timer runs out
 * or the unit takes damage: the global state is removed and the unit returns to its previous
 * state.
 */
using UnityEngine;

/// <summary>
/// 잠듦 상태
/// </summary>
public class State_Sleep : State<BaseAction>  
{
	private static State_Sleep s_this;
	
	private LcTimer m_tmSleepTime = new LcTimer();
	
	private EffectBase m_Effect;

	
	
	private State_Sleep(float time) 
	{
		m_tmSleepTime.Set(time, true); 
	}
	
	static State_Sleep()
	{
		_Name = instance.ToString();		
	}
	
	public static State_Sleep instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Sleep(0f);		
			return s_this;
		}
	}
	
	public static State_Sleep New(float time)
	{
		return new State_Sleep(time);
	}
	
	public static string _Name {get; set;}
	
	
	
	
	public override void Enter(BaseAction act) 
	{
		m_tmSleepTime.Reset();
		
		m_Effect = M2Effect.Play("SLEEP", act);
	
		// Damage is hooked on the unit itself, not on its animation, so any hit wakes it through
		// EndSleep.
		act._EventTakeDamaged += OnTakeDamaged;		
		
		act._Ani.PlayAni("stn");
		act._Ani._EventAnimationChanged += EventAnimationChanged;
	}
	
	public override void Execute(BaseAction act) 
	{
		m_tmSleepTime.Update();
		
		if(!m_tmSleepTime.IsProgress())
		{
			EndSleep(act);
		}
	}
	
	public override void Exit(BaseAction act) 
	{
		// 이펙트 페이드 효과 추가해서 숨긴다
		if(null != m_Effect)
		{
			m_Effect.Hide();
		}
		
		// 피격이 되었을 때 이벤트 등록 해제
		act._EventTakeDamaged -= OnTakeDamaged;
		act._Ani._EventAnimationChanged -= EventAnimationChanged;
	}
	
	
	
	
	private void OnTakeDamaged(BaseAction act)
	{
		EndSleep(act);
	}
	
	
	
	private void EndSleep(BaseAction act)
	{							
		act._StateMachine.RemoveGlobalState(State_Sleep._Name);
		act.ReturnState();
	}
	
	public void EventAnimationChanged(object obj)
	{
		BaseAction act = obj as BaseAction;
		
		// An animation change only removes the global sleep state and, unlike EndSleep, does not
		// call ReturnState.
		act._StateMachine.RemoveGlobalState(State_Sleep._Name);
	}
}
