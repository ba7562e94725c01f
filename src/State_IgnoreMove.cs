/*
 * Skill move that ignores resistance. Entering resets the skill cooldown, makes the unit immune
 * and loads a distance budget from the data table. Each update moves the unit while the move
 * section is open and subtracts the distance travelled, then returns to the previous state once
 * the budget is spent.
 */
using UnityEngine;

/// <summary>
/// 저항 무시하고 이동
/// </summary>
public class State_IgnoreMove : State<BaseAction>
{
	private static State_IgnoreMove s_this;
	
	private float m_fMoveValue = 0f;
	
	private bool m_bMoveSection = false;
	
	public State_IgnoreMove()
	{
	}
	
	static State_IgnoreMove() 
	{
		_Name = instance.ToString();
	}
	
	private static State_IgnoreMove instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_IgnoreMove();
			return s_this;
		}
	}
	
	public static string _Name { get; set; }
	
	public static State_IgnoreMove New()
	{
		return new State_IgnoreMove(); 
	}
	
	public override void Enter(BaseAction act) 
	{
		act.m_tmSkillCoolTime.Reset();
		act._Data._Immune = true;
		
		// The section starts open, so movement begins at once, before any move start event from
		// the animation.
		m_bMoveSection = true;
		act._Ani.PlayAni("mov");
		
		act._Ani._EventMoveStart += EventMoveStart;
		act._Ani._EventMoveEnd += EventMoveEnd;		
		
		m_fMoveValue = act._Data._DataTable.m_SkillMoveSpeed;
	}
	
	public override void Execute(BaseAction act) 
	{
		if(m_bMoveSection)
		{
			Vector3 pos = act._Pos;
			
			float movet = Time.deltaTime * act._Data._DirectionSkillMoveSpeed;			
			m_fMoveValue -= Mathf.Abs(movet);
			
			// Example: with direction speed 300 and a 0.02 s frame, movet is 6, so x drops by 6
			// and the budget by 6. A negative speed moves right but still spends its absolute
			// value.
			float x = pos.x - movet;
			
			if(act._Data._MoveDirection == Vector3.right && pos.x < GameManager._DeadLineMin)
			{
				x = Mathf.Min(pos.x, GameManager._DeadLineMin);
			}
			
			if(act._Data._MoveDirection == Vector3.left && pos.x > GameManager._DeadLineMax)
			{
				x = Mathf.Max(pos.x, GameManager._DeadLineMax);
			}
  
            pos.x = x;

			act._Pos = pos;
		}	
		
		if(m_fMoveValue <= 0f)
		{
			act.ReturnState();
		}
	}
	
	public override void Exit(BaseAction act) 
	{
		act._Data._Immune = false;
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
