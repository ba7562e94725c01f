/*
 * Movement state created per use. Entering marks the unit as moving and hooks the animation's move
 * events. Each update first yields to attacking unless the move is free. Then, when the unit may
 * move, it fires move abilities once per timer cycle and advances x only inside the animation's
 * move section.
 */
using UnityEngine;

/// <summary>
/// 움직일 때
/// </summary>
public class State_Move : State<BaseAction>
{
	private static State_Move s_this;
	
	private bool m_bMoveSection = false;
	
	private bool m_bFreeMove = false;
		
	private Vector3 m_vPosition = Vector3.zero;
	
	/// <summary>
	/// Timer for repeated move ability checks, built with 1; it is reset on entering and after each
	/// firing.
	/// </summary>
	private LcTimer m_tmAbility = new LcTimer(1); // 반복되는 어빌리티 체크 시간
	
	
	
	public State_Move(bool freeMove)
	{
		m_bFreeMove = freeMove;
	}
	
	static State_Move() 
	{
		_Name = instance.ToString();
	}
	
	private static State_Move instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Move(false);
			return s_this;
		}
	}
	
	public static string _Name { get; set; }
	
	public static State_Move New(bool freeMove = false)
	{
		return new State_Move(freeMove); 
	}
	
	public override void Enter(BaseAction act) 
	{
		// The section stays closed until the animation raises its move start event, so x does not
		// change before that event.
		m_bMoveSection = false;
		act._IsMove = true;
		act.ChangeStateCheckAnimation("mov");
		
		act._Ani._EventMoveStart += EventMoveStart;
		act._Ani._EventMoveEnd += EventMoveEnd;
		
		m_tmAbility.Reset();
	}
	
	public override void Execute(BaseAction act) 
	{
		if(!m_bFreeMove && act.IsReadyAttack())
		{
			act._StateMachine.ChangeState(State_Attack.instance);
			return;
		}
		
		// 이동 가능한 상태 일때
		if(!act.IsReadyMove()) 
		{
			return;
		}
		
		m_tmAbility.Update();
		if(!m_tmAbility.IsProgress())
		{
			m_tmAbility.Reset();
			
			int[] ability = act._Data.GetAbility(BaseData.eAbilityType.MOVE);
			for(int i=0; i<ability.Length; ++i)
			{
				AbilityManager.Play(ability[i], act);
			}
		}		
		
		if(!m_bMoveSection) return;
		
		m_vPosition = act._Pos;
		
		float x = m_vPosition.x - Time.deltaTime * act._Data._DirectionMoveSpeed;
		
	    // Passing the dead line keeps x at the current position or the line, whichever is smaller.
	    // It also clears the move flag and switches to a new battle idle state; the position is
	    // still written below.
	    if(act._Data._MoveDirection == Vector3.right && x < GameManager._DeadLineMin)
		{
			x = Mathf.Min(m_vPosition.x, GameManager._DeadLineMin);
			act._IsMove = false;
			act._StateMachine.ChangeState(State_Idle_Battle.New());
		}
		
		if(act._Data._MoveDirection == Vector3.left && x > GameManager._DeadLineMax)
		{
			x = Mathf.Max(m_vPosition.x, GameManager._DeadLineMax);
			act._IsMove = false;
			act._StateMachine.ChangeState(State_Idle_Battle.New());
		}
		
		m_vPosition.x = x;
		
		act._Pos = m_vPosition;
	}
	
	public override void Exit(BaseAction act) 
	{
		act._Ani._EventMoveStart -= EventMoveStart;
		act._Ani._EventMoveEnd -= EventMoveEnd;
	}
	
	private void EventMoveStart(object obj)
	{
		m_bMoveSection = true;
	}
	
	private void EventMoveEnd(object obj)
	{
		m_bMoveSection = false;
	}
}
