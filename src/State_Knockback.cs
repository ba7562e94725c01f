/*
 * Knockback state made per hit with a start speed. Entering plays the damage clip and effect.
 * While that clip plays, each update pushes the unit along its direction with decaying speed,
 * clamped to the dead lines.
 */
using UnityEngine;

/// <summary>
/// 넉백 상태
/// </summary>
public class State_Knockback : State<BaseAction>  
{
	private static State_Knockback s_this;
	
	private float m_fStartSpeed = 0f;
	
	private float m_fSpeedValue = 0f;
	
	private State_Knockback(float x)
	{
		m_fStartSpeed = m_fSpeedValue = x;
	}
	
	static State_Knockback()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Knockback instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Knockback(0f);
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Knockback New(float x)
	{		
		return new State_Knockback(x);
	}
	
	
	public override void Enter(BaseAction act) 
	{
		act._Ani.PlayAni("dmg");		
		act._Ani._EventDamageEnd += EventDamageEnd;
		
		// 이펙트
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.DAMAGE], act);
	}
	
	public override void Execute(BaseAction act) 
	{
		if(act._Ani.IsClip("dmg"))
		{
			Vector3 pos = act._Pos;
			pos.x += Time.deltaTime * m_fSpeedValue * act._Data._Dir;
			
			// Past a dead line, x is pinned to whichever is farther out, the old position or the
			// line, and speed drops to zero, which also trips the exit check below.
			if(pos.x > GameManager._DeadLineMax)
			{
				pos.x = Mathf.Max(act._Pos.x, GameManager._DeadLineMax);
				m_fSpeedValue = 0;
			}			
			
			if(pos.x < GameManager._DeadLineMin)
			{
				pos.x = Mathf.Min(act._Pos.x, GameManager._DeadLineMin);
				m_fSpeedValue = 0;
			}
			
			act._Pos = pos;		
	
			// 감소 치를 증가 시키자
			m_fSpeedValue = Mathf.Max(0f, m_fSpeedValue - Time.deltaTime * m_fSpeedValue * 5f);
		}
		
		// 기존 스피드의 10% 까지 낮으면 대기 상태로~
		if(m_fSpeedValue < m_fStartSpeed * 0.1f || !act._Ani.IsClip("dmg"))
		{			
			
			// 기사들은 이동 상태로 돌아가게 한다
			if(!act._Data._IsHero)
			{
				act._IsMove = true;
			}
			
			// 귀환시엔 이동상태로
			HeroController hcon = act.GetComponent<HeroController>();
			if(null != hcon && hcon._Turn == HeroController.eTurn.ATTACK)
			{
				act._IsMove = true;	
			}
									
			// Leaving also happens once the damage clip stops, for example after EventDamageEnd
			// switches to battle idle. Non-heroes and attacking-turn heroes were flagged to move
			// first.
			act.ReturnState();
		}
	}
		
	public override void Exit(BaseAction act) 
	{
		// 이벤트 해제
		act._Ani._EventDamageEnd -= EventDamageEnd;		
	}
	
	public void EventDamageEnd(object obj)
	{
		BaseAction act = obj as BaseAction;
		act._Ani.PlayAni("bat_idl");
	}
}
