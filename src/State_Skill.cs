/*
 * Skill state shared as one lazily created instance. Entering resets the skill cooldown,
 * subscribes to the skill events, and plays the skill clip with every configured effect and the
 * skill sound. The hit event fires skill and summon abilities and the end event hands control to
 * the unit. The move events toggle the unit's skill move flag, which each update reads to slide
 * it.
 */
using UnityEngine;

/// <summary>
/// 스킬 사용 상태 
/// </summary>
public class State_Skill : State<BaseAction> 
{
	private static State_Skill s_this;
	
	public State_Skill()
	{
	}
		
	static State_Skill()
	{
		_Name = instance.ToString();		
	}
	
	public static State_Skill instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Skill();
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public override void Enter(BaseAction act) 
	{
		act.m_tmSkillCoolTime.Reset();			
		
		// Exit removes these same four handlers, so each entry adds them only once.
		act._Ani._EventSkillHit += EventSkillHit;	
		act._Ani._EventSkillEnd += EventSkillEnd;		
		act._Ani._EventSkillMoveStart += EventSkillMoveStart;
		act._Ani._EventSkillMoveEnd += EventSkillMoveEnd;
		
		act._Ani.PlayAni("skl");
		
		// 스킬 이펙트
		if(act._EFFECTS[BaseAction.eEffectType.SKILL] != null)
		{
			// The skill effect entry may hold several names separated by slashes; for example
			// "A/B" plays A and then B.
			string[] effects = act._EFFECTS[BaseAction.eEffectType.SKILL].Split('/');
			
			for(int i=0; i<effects.Length; ++i)
			{
				M2Effect.Play(effects[i], act);
			}
		}
		
		// 스킬 사운드
		M2Sound.Play(act._Data._DataTable.m_SkillSound);		
	}
	
	public override void Execute(BaseAction act) 
	{
		// 이동하기 시작했을 때
		if(act._SkillMoveSection)
		{
			Vector3 pos = act._Pos;
			
			// The dead-line check uses the position before this step, so one frame may cross the
			// line. After that, x is held at the current position.
			float x = pos.x - Time.deltaTime * act._Data._DirectionSkillMoveSpeed;
        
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
	}
	
	// 스킬 실행중으로 바뀌었을 때 - 효과 적용시킨다
	public void EventSkillHit(object obj)
	{
		BaseAction act = obj as BaseAction;
		
		int[] ability = act._Data.GetAbility(BaseData.eAbilityType.SKILL);
		for(int i=0; i<ability.Length; ++i)
		{
			AbilityManager.Play(ability[i], act);			
		}
		
		int[] ability2 = act._Data.GetAbility(BaseData.eAbilityType.SKILL_SUMMON);
		for(int i=0; i<ability2.Length; ++i)
		{
			AbilityManager.Summon(ability2[i], act);			
		}
	}
	
	// 스킬 끝나면 대기 상태로 변경되면서 무조껀 카드를 사용한다
	public void EventSkillEnd(object obj)
	{		
		BaseAction act = obj as BaseAction;
		act.OnSkillEnd();
	}
	
	public override void Exit(BaseAction act) 
	{
		// 이벤트 해제
		act._Ani._EventSkillHit -= EventSkillHit;	
		act._Ani._EventSkillEnd -= EventSkillEnd;
		act._Ani._EventSkillMoveStart -= EventSkillMoveStart;
		act._Ani._EventSkillMoveEnd -= EventSkillMoveEnd;		
	}
	
	private void EventSkillMoveStart(object obj)
	{
		BaseAction act = obj as BaseAction;
		act._SkillMoveSection = true;
	}
	
	private void EventSkillMoveEnd(object obj)
	{	
		BaseAction act = obj as BaseAction;		
		act._SkillMoveSection = false;
	}
}
