/*
 * Moves a projectile actor along x each frame until its attack is ready, then hits every target
 * found; it is removed once it passes either dead line.
 */
using UnityEngine;
using System;

public class State_Bullet : State<BaseAction>
{
	#region [Field]
	private static State_Bullet s_this = null;
	#endregion

	public static State_Bullet instance
	{
		get
		{
			if (State_Bullet.s_this == null)
				State_Bullet.s_this = new State_Bullet();
			return State_Bullet.s_this;
		}
	}

	public override void Enter(BaseAction act)
	{
		act._IsMove = true;
		act._Ani.PlayAni("mov");
	}

	public override void Execute(BaseAction act)
	{
		if(act.IsReadyAttack())
		{
			// Attacking takes the place of moving for that frame.
			Attack(act);
			return;
		}

		Vector3 pos										= act._Pos;
		// The speed is subtracted, so its sign sets the direction of travel.
		pos.x											-= Time.deltaTime * act._Data._DirectionMoveSpeed;
		if(pos.x < GameManager._DeadLineMin)
			BaseAction.REMOVE(act);

		if (pos.x > GameManager._DeadLineMax)
			BaseAction.REMOVE(act);

		// The position is still assigned after a REMOVE call.
		act._Pos										= pos;
	}

	private void Attack(BaseAction act)
	{
		BaseAction[] arrTarget							= BaseAction._TARGET_LIST.ToArray();
		BaseAction[] arrFindList						= System.Array.FindAll(arrTarget, act.FindTargetList);

		// The list is replaced by every target found now, in the order found, with no sort by
		// target order.
		act._TargetingList.Clear();
		for (int i = 0; i < arrFindList.Length; i++)
		{
			act._TargetingList.Add(arrFindList[i]);
		}

		int[] abilitys									= act._Data.GetAbility(BaseData.eAbilityType.ATTACK);
		for (int i = 0; i < abilitys.Length; i++)
		{
			AbilityManager.Play(abilitys[i], act);
		}

		act.PlayAttackSound();
		act.PlayAttackVoice();
		act.OnAttack();
	}
}
