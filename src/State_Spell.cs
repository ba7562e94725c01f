/*
 * Attack state created per use with a delay timer. Entering hooks the attack events and plays the
 * attack clip with sound and voice. Hits fire attack and summon abilities only while the timer is
 * not running. Each end either rests in battle idle and restarts the timer or, with zero delay,
 * replays the attack at once.
 */
using UnityEngine;

/// <summary>
/// 공격 상태
/// - 딜레이만큼 일반 공격을 준다
/// </summary>
public class State_Spell : State<BaseAction>
{
	private static State_Spell s_this;
	
	private LcTimer m_tmDelayTime = new LcTimer(0);
	

	
	private State_Spell(float delay)
	{
		m_tmDelayTime.Set(delay, true);
		m_tmDelayTime.Ready();
	}
	
	static State_Spell()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Spell instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Spell(0f);
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Spell New(float delay)
	{
		return new State_Spell(delay);
	}
	
	
	public override void Enter(BaseAction act) 
	{
		act._Ani._EventAttackHit += EventAttack;
		act._Ani._EventAttackEnd += EventAttackEnd;
		act._Ani._EventAttackEffect += EventAttackEffect;
				
		act._Ani.PlayAni("atk");
		act.PlayAttackSound();
		act.PlayAttackVoice();
	}
	
	public override void Execute(BaseAction act) 
	{ 
		m_tmDelayTime.Update();
		
		// 공격속도가 리소스보다 빠를 경우 강제로 강제 조정 시킨다
		if(!m_tmDelayTime.IsProgress() && act._Ani._PlayAniName != "atk")
		{
			act._Ani.PlayAni("atk");
		}
	}
	
	public override void Exit(BaseAction act) 
	{
		act._Ani._EventAttackHit -= EventAttack;
		act._Ani._EventAttackEnd -= EventAttackEnd;
		act._Ani._EventAttackEffect -= EventAttackEffect;
	}
	
	public void EventAttackEffect(object obj)
	{
		BaseAction act = obj as BaseAction;
		
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.ATTACK0], act);
		
		act.PlayAttackSound();
		act.PlayAttackVoice();
	}
	
	public void EventAttack(object obj)
	{
		if(m_tmDelayTime.IsProgress()) return;

		BaseAction act = obj as BaseAction;
		int[] ability = act._Data.GetAbility(BaseData.eAbilityType.ATTACK);
		for(int i=0; i<ability.Length; ++i)
		{
			AbilityManager.Play(ability[i], act);
		}			
		
		int[] ability2 = act._Data.GetAbility(BaseData.eAbilityType.ATTACK_SUMMON);
		for(int i=0; i<ability2.Length; ++i)
		{
			AbilityManager.Summon(ability2[i], act);
		}
	}
	
	public void EventAttackEnd(object obj)
	{
		BaseAction act = obj as BaseAction;
		
		// With a nonzero settime, e.g. New(1.5), each swing ends in battle idle and restarts the
		// timer; New(0) chains swings back to back.
		if(m_tmDelayTime.settime != 0)
		{
			act._Ani.PlayAni("bat_idl");	
			m_tmDelayTime.Reset();
		}
		else
		{
			act._Ani.PlayAni("atk");
		}
	}
}
