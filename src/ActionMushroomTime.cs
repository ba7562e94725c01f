/*
 * Mushroom variant that attacks three times before returning to the pool, waiting on a delay timer
 * between attacks.
 */
using UnityEngine;

public class ActionMushroomTime : ActionMushroom 
{	
	

	
	int nCount = 0;
	LcTimer m_tmDelay = new LcTimer(4);
	
	protected override void OnCreate()
	{
			
		nCount = 0;
		m_tmDelay.Pause(true);
		
		
		
		base.OnCreate();
	}
	
	
	protected override void OnUpdate()
	{
		m_tmDelay.Update();
		
		
		base.OnUpdate();
	}
	
	
	public override void OnAttackEnd()	
	{
		nCount++;
		
		
		// The third completed attack returns it; earlier ones restart the delay that IsReadyAttack
		// waits on.
		if( nCount >= 3 )
		{
			GameObjectPool.instance.ReturnObject(_ResourcePath, gameObject);
		}
		else
		{
			m_tmDelay.Reset();
			m_tmDelay.Pause( false );
		}
			
	}

	
	public override bool IsReadyAttack() 
	{
		// 알버섯의 경우 보이지 않터라도 공격가능한 상황이 되면 공격 가능해야함.
		if( nCount == 0 )
			return base.IsReadyAttack();
		
		if( m_tmDelay.IsProgress() )
			return false;
		
		m_tmDelay.Reset();	
		return true;
	}

}
