/*
 * Moves an actor a set distance along its direction; each instance made by New carries its own
 * remaining distance. Each Execute advances one capped step unless a blocking state is current or
 * global. The move ends through ReturnState when the distance runs out or the actor reaches a dead
 * line.
 */
using UnityEngine;  

public class State_BackStep : State<BaseAction>
{
	#region [Field]
	private static State_BackStep s_this;

	private float m_fRemainDistance;
	private Vector3 m_vPosition				= Vector3.zero;
	#endregion

	#region [C#]
	public State_BackStep(float dis)
	{
		// The sign is dropped, and the direction comes from the actor's _Dir.
		this.m_fRemainDistance = Mathf.Abs(dis);
	}

	static State_BackStep()
	{
		_Name = State_BackStep.instance.ToString();
	}
	#endregion

	public static State_BackStep instance
	{
		get
		{
			if (State_BackStep.s_this == null)
				State_BackStep.s_this = new State_BackStep(0f);
			return State_BackStep.s_this;
		}
	}

	#region [Property]
	public static string _Name { get; set; }
	#endregion

	#region [Interface function]
	public static State_BackStep New(float dis)
	{
		return new State_BackStep(dis);
	}
	#endregion

	public override void Enter(BaseAction act)
	{
		act._IsMove = true;
		act._Ani.PlayAni("mov");
	}

	public override void Execute(BaseAction act)
	{
		if (act._StateMachine.IsState(State_Dead._Name)
			|| act._StateMachine.IsState(State_Stun._Name)
			|| act._StateMachine.IsState(State_Stop._Name)
			|| act._StateMachine.IsState(State_Skill._Name)
			|| act._StateMachine.IsState(State_Sleep._Name)
			|| act._StateMachine.IsState(State_Blow._Name))
			return;

		this.m_vPosition = act._Pos;

		// The step is deltaTime times 2.5 times move speed, capped by what remains: speed 40 at
		// 0.02 s gives 2, so with 1.5 left the actor moves 1.5 and the step ends.
		float value = Time.deltaTime * act._Data._MoveSpeed * 2.5f;
		if (value > this.m_fRemainDistance)
			value = this.m_fRemainDistance;
		this.m_fRemainDistance -= value;
		this.m_vPosition.x += (value * act._Data._Dir);

		if (act._Data._Direction == Vector3.left && this.m_vPosition.x < GameManager._DeadLineMin)
		{
			this.m_vPosition.x = GameManager._DeadLineMin;
			act.ReturnState();
		}

		if (act._Data._Direction == Vector3.right && this.m_vPosition.x > GameManager._DeadLineMax)
		{
			this.m_vPosition.x = GameManager._DeadLineMax;
			act.ReturnState();
		}

		if (this.m_fRemainDistance <= 0)
		{
			act.ReturnState();
		}

		// The position is written even after ReturnState, so the clamped or final step still
		// lands.
		act._Pos = this.m_vPosition;
	}

	public override void Exit(BaseAction act)
	{

	}
}
