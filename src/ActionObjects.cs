/*
 * Stationary object that starts in battle idle at a fixed height of -210 and refuses blow, stun
 * and knockback.
 */
using UnityEngine;


public class ActionObjects : ActionUnits 
{	
		
	protected override void OnCreate()
	{
		_StateMachine.ChangeState(State_Idle_Battle.New());
		
		Vector3 v = transform.position;
		
		v.y = -210;
		
		transform.position = v;
					
		base.OnCreate();
	}
	
	public override bool TakeBlow()
	{
		return  false;
	}
	
	public override bool TakeStun(float time)
	{
		return false;
	}

	public override bool TakeKnockback(float speed)
	{
		return false;
	}
}
