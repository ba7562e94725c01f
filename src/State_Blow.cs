/*
 * Plays a damage reaction used as a global state. Enter plays the "dmg" animation and the damage
 * effect and hooks two animation events. Either event removes this state by name, which runs Exit
 * and removes the hooks. The damage end also returns the actor to its prior behavior, while any
 * other animation change only removes the state.
 */
using System;

public class State_Blow : State<BaseAction>
{
	#region [Field]
	private static State_Blow s_this;
	#endregion

	#region [C#]
	static State_Blow()
	{
		_Name = State_Blow.instance.ToString();
	}
	#endregion

	public static State_Blow instance
	{
		get
		{
			if (State_Blow.s_this == null)
				State_Blow.s_this = new State_Blow();
			return State_Blow.s_this;
		}
	}

	#region [Property]
	public static string _Name { get; set; }
	#endregion

	public override void Enter(BaseAction act)
	{
		act._Ani.PlayAni("dmg");
		act._Ani._EventDamageEnd+= this.EventDamageEnd;
		act._Ani._EventAnimationChanged += this.EventAnimationChanged;
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.DAMAGE], act);
	}

	public override void Execute(BaseAction act)
	{
	}

	public override void Exit(BaseAction act)
	{
		act._Ani._EventDamageEnd -= this.EventDamageEnd;
		act._Ani._EventAnimationChanged -= this.EventAnimationChanged;
	}

	public void	EventDamageEnd(System.Object obj)
	{
		BaseAction act								= obj as BaseAction;
		act._StateMachine.RemoveGlobalState(State_Blow._Name);
		act.ReturnState();
	}

	public void EventAnimationChanged(System.Object obj)
	{
		BaseAction act								= obj as BaseAction;
		act._StateMachine.RemoveGlobalState(State_Blow._Name);
	}
}
