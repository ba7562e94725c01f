/*
 * Moves the unit along its direction during the animation's move section with no dead-line stop,
 * wrapping x around plus or minus LIMIT instead. The shared instance only fills _Name.
 */
using UnityEngine;

/// <summary>
/// 피리 연주 이동 상태
/// </summary>
public class State_SoundMove : State<BaseAction>  
{
	private static State_SoundMove s_this;
	
	private bool m_bMoveSection = false;
		
	private Vector3 m_vPosition = Vector3.zero;
	
	private float LIMIT = 500f;
	
	
	public State_SoundMove()
	{
	}
	
	static State_SoundMove() 
	{
		_Name = instance.ToString();
	}
	
	public static State_SoundMove instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_SoundMove();
			return s_this;
		}
	}
	
	public static string _Name { get; set; }
	
	public static State_SoundMove New()
	{
		return new State_SoundMove(); 
	}	
	
	public override void Enter(BaseAction act) 
	{
		// Unlike State_Move, the section starts open, so movement begins before any move start
		// event.
		m_bMoveSection = true;
		act._IsMove = true;
		act.ChangeStateCheckAnimation("mov");
		
		act._Ani._EventMoveStart += EventMoveStart;
		act._Ani._EventMoveEnd += EventMoveEnd;
	}
	
	public override void Execute(BaseAction act) 
	{						
		if(!m_bMoveSection) return;
		
		m_vPosition = act._Pos;
		float x = m_vPosition.x - Time.deltaTime * act._Data._DirectionMoveSpeed;
		
	    // Wrap example: moving right, x reaching -501 jumps to 500; moving left past 500 jumps to
	    // -500, so the unit re-enters from the far side.
	    if(act._Data._MoveDirection == Vector3.right && x < -LIMIT)
			x = LIMIT;
		
		if(act._Data._MoveDirection == Vector3.left && x > LIMIT)
			x = -LIMIT;	
		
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
