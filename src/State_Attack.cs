/*
 * Provides one attack state shared by every actor. Enter hooks the actor's animation events,
 * gathers targets, starts the "atk" animation and plays sounds. The hit event runs attack
 * abilities and restarts the attack delay, and the end event either re-enters this state or
 * returns the actor to its prior behavior. Exit removes the hooks.
 */
using UnityEngine;
using System;

public class State_Attack : State<BaseAction>
{
	#region [Field]
	private static State_Attack s_this;
	#endregion

	#region [C#]
	static State_Attack()
	{
		// Building the instance here fixes _Name before any IsState check reads it.
		_Name				= State_Attack.instance.ToString();
	}
	#endregion

	public static State_Attack instance
	{
		get
		{
			if (State_Attack.s_this == null)
				State_Attack.s_this = new State_Attack();
			return State_Attack.s_this;
		}
	}

	#region [Property]
	public static string	_Name { get; set; }
	#endregion

	public override void Enter(BaseAction act)
	{
		act._Ani._EventAttackHit							+= this.EventAttack;
		act._Ani._EventAttackEnd							+= this.EventAttackEnd;
		act._Ani._EventAttackEffect							+= this.EventAttackEffect;

		// The hooks are added before this check, so the switch to idle, which calls Exit, removes
		// them again.
		if (act.m_tmAttackDelay.IsProgress())
		{
			act._StateMachine.ChangeState(State_Idle_Battle.New());
			return;
		}

		BaseAction[] arrTarget								= BaseAction._TARGET_LIST.ToArray();
		// Targets that pass the actor's filter are appended once each.
		BaseAction[] arrFindList							= System.Array.FindAll(arrTarget, act.FindTargetList);
		for (int i = 0; i < arrFindList.Length; i++)
		{
			if (act._TargetingList.Find(rhs => arrFindList[i] == rhs))
				continue;
			act._TargetingList.Add(arrFindList[i]);
		}

		// Rebuilds the list keeping only targets still found, inserted before the first entry whose
		// target order is higher.
		BaseAction[] arrTargetList							= act._TargetingList.ToArray();
		act._TargetingList.Clear();
		for (int i = 0; i < arrTargetList.Length; i++)
		{
			if (System.Array.FindIndex(arrFindList, rhs => rhs == arrTargetList[i]) == -1)
				continue;

			// Only a strictly higher order moves an entry ahead, so equal orders keep their
			// earlier order; orders 2, 1, 3 come out as 1, 2, 3.
			int findIndex									= act._TargetingList.FindIndex(a => a._Data._TargetOrder > arrTargetList[i]._Data._TargetOrder);
			if (findIndex >= 0)
			{
				act._TargetingList.Insert(findIndex, arrTargetList[i]);
			}
			else
			{
				act._TargetingList.Add(arrTargetList[i]);
			}
		}

		act.ChangeStateCheckAnimation("atk");

		act.PlayAttackSound();
		act.PlayAttackVoice();
	}

	public void	EventAttackEffect(System.Object obj)
	{
		// The single instance serves every actor, so each handler takes its actor from the event
		// argument.
		BaseAction act										= obj as BaseAction;
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.ATTACK0], act);
	}

	public void EventAttack(System.Object obj)
	{
		BaseAction act										= obj as BaseAction;

		int[] abilitys										= act._Data.GetAbility(BaseData.eAbilityType.ATTACK);
		for (int i = 0; i < abilitys.Length; i++)
		{
			AbilityManager.Play(abilitys[i], act);
		}
		abilitys											= act._Data._BuffAttackAbility;
		for (int i = 0; i < abilitys.Length; i++)
		{
			AbilityManager.Play(abilitys[i], act);
		}

		int[] summons										= act._Data.GetAbility(BaseData.eAbilityType.ATTACK_SUMMON);
		for (int i = 0; i < summons.Length; i++)
			AbilityManager.Summon(summons[i], act);

		// Restarting the delay here is what sends the next Enter to idle until the delay ends.
		act.m_tmAttackDelay.Reset();
		act.OnAttack();
	}

	public void EventAttackEnd(System.Object obj)
	{
		BaseAction act										= obj as BaseAction;

		if (act.IsReadyAttack())
		{
			// Re-entering the same instance runs Exit and then Enter, so the hooks are removed and
			// added again rather than doubled; the ATTACK_END abilities run after this change.
			act._StateMachine.ChangeState(instance);
		}
		else
		{
			act.ReturnState();
		}

		int[] abilitys										= act._Data.GetAbility(BaseData.eAbilityType.ATTACK_END);
		for(int i=0; i<abilitys.Length; i++)
		{
			AbilityManager.Play(abilitys[i], act);
		}

		act.OnAttackEnd();
	}

	public override void Exit(BaseAction act)
	{
		act._Ani._EventAttackHit							-= this.EventAttack;
		act._Ani._EventAttackEnd							-= this.EventAttackEnd;
		act._Ani._EventAttackEffect							-= this.EventAttackEffect;
	}
}
