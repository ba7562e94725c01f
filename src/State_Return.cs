/*
 * Return state. Entering plays a summon effect for targeting units, runs begin-dead handling,
 * hides the follow effect, clears global states, hands the object back to the pool and removes it
 * from the shared unit set. Updates and exit do nothing.
 */
using UnityEngine;

/// <summary>
/// 귀환
/// </summary>
public class State_Return : State<BaseAction>  
{
	private static State_Return s_this;
	
	public State_Return()
	{
	}
		
	static State_Return()
	{
		_Name = instance.ToString();		
	}
	
	private static State_Return instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Return();
			return s_this;
		}
	}
	
	public static string _Name {get; set;}
	
	public static State_Return New()
	{
		return new State_Return();
	}
	
	public override void Enter(BaseAction act) 
	{
		if(act._Data._IsTargeting)
		{
			M2Effect.Play("SUMMON_UNIT_0", act);
		}
		
		act.OnBeginUnitDead();
		
		// 체력바 삭제 
		act.HideFollowEffect();
		
		act._StateMachine.RemoveAllGlobalState();		
		
		GameObjectPool.instance.ReturnObject(act._ResourcePath, act.gameObject);
		
		BaseAction.REMOVE(act);
	}
	
	public override void Execute(BaseAction act) 
	{
	}
	
	public override void Exit(BaseAction act) 
	{
	}
}
