/*
 * Death state created per use with a revival delay. Entering runs the unit's death bookkeeping,
 * destroy abilities, effect and sound, and removes the unit from the shared unit set. Updates
 * count toward revival, and the dead-end animation event pools units that cannot revive.
 */
using UnityEngine;

public class State_Dead : State<BaseAction> 
{
	private static State_Dead			s_this;		
		
	private LcTimer m_tmRevivalTime = new LcTimer(); // 부활 가능 시간
	
	
	private State_Dead(float time)
	{
		m_tmRevivalTime.Set(time, true);
		m_tmRevivalTime.Reset();
	}
	
	static State_Dead()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Dead instance
	{
		get 
		{
			// The static constructor builds this zero-delay instance only to fill _Name from its
			// ToString.
			if(s_this == null) s_this = new State_Dead(0f);			
			return s_this;
		}
	}
	
	public static string _Name { get; set; }
	
	public static State_Dead New(float revivaltime)
	{
		return new State_Dead(revivaltime);
	}
		
	
	public LcTimer _RevivalTime { get { return m_tmRevivalTime; } }
	
	
	public override void Enter(BaseAction act) 
	{
		act.OnBeginUnitDead();
		act.IncreaseRevivalCount();
		act.HideFollowEffect();		
		
		act._StateMachine.RemoveAllGlobalState();
		act._Ani.PlayAni("die");	
		
		// 이벤트 등록 ..
		act._Ani._EventDeadEnd += EventDeadEnd;
		
		int[] ability = act._Data.GetAbility(BaseData.eAbilityType.DESTORY);
		for(int i=0; i<ability.Length; ++i)
		{
			AbilityManager.Play(ability[i], act);
		}
		
		// REMOVE here is paired with ADD in Exit, so leaving this state registers the unit again.
		BaseAction.REMOVE(act);
		
		// 이펙트
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.DEAD], act);
		
		// 유닛 죽을 때 사운드
		M2Sound.Play(act._Data._DataTable.m_DeadSound);
	}       
	
	public override void Execute(BaseAction act) 
	{
		if(act._IsRevivalUnit && GameManager._IsPlayAlive)
		{
			// The revival timer only advances while the unit can revive and the game reports play
			// alive; once it stops progressing, Revival hands control to the unit.
			m_tmRevivalTime.Update();
			
			// 부활
	        if(!m_tmRevivalTime.IsProgress()) 
			{
				Revival(act);					
			}
        }
	}
	
	public override void Exit(BaseAction act) 
	{
		// 이벤트 해제
		act._Ani._EventDeadEnd -= EventDeadEnd;
		
		BaseAction.ADD(act);
	}
	
	public void EventDeadEnd(object obj)
	{
		BaseAction act = obj as BaseAction;
		
		// Revivable units are skipped here and wait for the timer in Execute instead of being
		// returned to the pool.
		if(!act._IsRevivalUnit)
		{
			act.OnEndUnitDead();	
			GameObjectPool.instance.ReturnObject(act._ResourcePath, act.gameObject);
		}
	}

	protected void Revival(BaseAction act)
	{
		act.OnRevival();	
	}
}
