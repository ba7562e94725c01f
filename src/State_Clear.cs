/*
 * Stage-clear state shared as one lazily created instance. Entering queues the battle idle clip
 * after the current one when the animation has it, and updates do nothing.
 */
using UnityEngine;

/// <summary>
/// 다음 스테이지로 넘어 갈 때 상태
/// </summary>
public class State_Clear : State<BaseAction> 
{
	private static State_Clear s_this;
	
	public State_Clear() {}
		
	static State_Clear()
	{
		_Name = instance.ToString();		
	}
	
	public static State_Clear instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Clear();
			return s_this;
		}
	}
	public static string _Name {get; set;}

	public override void Enter(BaseAction act) 
	{
		if(null != act._Ani.animation.GetClip("bat_idl"))
		{
			act._Ani.animation.PlayQueued("bat_idl");
		}
	}
	
	public override void Execute(BaseAction act) 
	{
	}
}
