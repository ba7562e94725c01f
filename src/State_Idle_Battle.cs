/*
 * Battle idle state. Each update picks the next state from the attack delay timer, attack
 * readiness and the move flag, creating a fresh move state whenever it switches to moving.
 */
using UnityEngine;

/// <summary>
/// 대기 상태(전투시)
/// </summary>
public class State_Idle_Battle : State<BaseAction> 
{
	private static State_Idle_Battle s_this;
	
	public State_Idle_Battle()
	{
	}
		
	static State_Idle_Battle()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Idle_Battle instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Idle_Battle();
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Idle_Battle New()
	{
		return new State_Idle_Battle();
	}
	
	public override void Enter(BaseAction act) 
	{
		act.ChangeStateCheckAnimation("bat_idl");
	}
	
	public override void Execute(BaseAction act) 
	{
		// 딜레이가 진행중에는 이동을 제외한 모든 동작은 무시된다
		if(!act.m_tmAttackDelay.IsProgress())
		{
			if(act.IsReadyAttack())
			{
				act._StateMachine.ChangeState(State_Attack.instance);
			}
			else if(act._IsMove)
			{
				act._StateMachine.ChangeState(State_Move.New());
			}
		}
		else if(act._IsMove && !act.IsReadyAttack())
		{
			// Reached only while the attack delay is still running: a moving unit that cannot
			// attack yet may still leave to move.
			act._StateMachine.ChangeState(State_Move.New());
		}
	}
}
