/*
 * Runs per-actor state logic: one current state plus a list of global states that run beside it,
 * each called through Enter, Execute and Exit with the owning BaseAction. Create binds the owner
 * and has to come before any change so that states receive it. Update then executes the globals
 * before the current state while play is on. States are compared by name, which the base
 * constructor takes from ToString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class State<T> : System.ICloneable
{
	#region [Property]
	public string name { get; set; }
	#endregion

	#region [C#]
	public State()
	{
		// With the default ToString the name is the class name, so all instances of one state
		// class share a name and IsState matches by class.
		this.name = this.ToString();
	}

	public object Clone()
	{
		// Returns the same object, so the previous state is the very instance that was current,
		// and a per-use State_BackStep keeps its remaining distance when reverted to.
		return this;
	}
	#endregion

	#region [class virtual function]
	public virtual void Enter(T act) { }
	public virtual void Execute(T act) { }
	public virtual void Exit(T act) { }
	#endregion
}

public class StateMachine : MonoBehaviour
{
	#region [Field]
	private BaseAction					m_Owner;
	private State<BaseAction>			m_CurrentState;
	private State<BaseAction>			m_PreviousState;
	private List<State<BaseAction>>		m_GlobalStates						= new List<State<BaseAction>>();
	#endregion

	public bool play;

	#region [Property]
	public Action<State<BaseAction>> _EventStateChanged;
	public State<BaseAction> _CurrentState
	{
		get { return this.m_CurrentState; }
	}
	private bool m_bPlay { get; set; }
	public string state;
	#endregion

	#region [Interface function]
	public void	Play(bool tf)
	{
		this.m_bPlay										= tf;
		this.play											= tf;
	}
		
	public void Create(BaseAction ow)
	{
		Play(true);

		this.m_Owner										= ow;
		if (null != this.m_PreviousState)
		{
			this.m_PreviousState.Exit(this.m_Owner);
			this.m_PreviousState							= null;
		}

		if (null != this.m_CurrentState)
		{
			this.m_CurrentState.Exit(this.m_Owner);
			this.m_CurrentState								= null;
		}
		// Global states are dropped here without their Exit being called.
		this.m_GlobalStates.Clear();
	}

	public void SetCurrentState(State<BaseAction> s)
	{
		this.m_CurrentState									= s;
	}

	public void SetPreviousState(State<BaseAction> s)
	{
		this.m_PreviousState								= s;
	}

	public void AddGlobalState(State<BaseAction> s)
	{
		// The name check also matches the current state, so a state that is already current is not
		// added as a global; Enter runs before the state joins the list.
		if (IsState(s.name))
			return;

		if (s != null)
			s.Enter(this.m_Owner);
		this.m_GlobalStates.Add(s);
	}

	public void RemoveGlobalState(string name)
	{
		List<State<BaseAction>> removelist = this.m_GlobalStates.FindAll(rhs => name == rhs.ToString());
		for (int i = 0; i < removelist.Count; i++)
		{
			if (removelist[i] != null)
				removelist[i].Exit(this.m_Owner);
		}
		this.m_GlobalStates.RemoveAll(rhs => name == rhs.ToString());
	}

	public void RemoveAllGlobalState()
	{
		for (int i = 0; i < this.m_GlobalStates.Count; i++)
		{
			if (this.m_GlobalStates[i] != null)
				this.m_GlobalStates[i].Exit(this.m_Owner);
		}
		this.m_GlobalStates.Clear();
	}

	public void Update()
	{
		if (!this.m_bPlay)
			return;

		// Iterating a snapshot lets a state's Execute add or remove global states without
		// disturbing this loop.
		State<BaseAction>[] arrStates = this.m_GlobalStates.ToArray();
		for (int i = 0; i < arrStates.Length; i++)
		{
			if (arrStates[i] != null)
				arrStates[i].Execute(this.m_Owner);
		}

		if (this.m_CurrentState != null)
			this.m_CurrentState.Execute(this.m_Owner);
	}

	public void ChangeState(State<BaseAction> s)
	{
		if (null != this.m_CurrentState)
		{
			// The old state exits before the new one enters and is kept as the previous state. If
			// Enter itself changes state, as State_Attack.Enter can, that change completes first
			// and listeners then still receive s.
			this.m_CurrentState.Exit(this.m_Owner);
			this.m_PreviousState							= this.m_CurrentState.Clone() as State<BaseAction>;
		}

		// A null target still exits the old state and leaves no current state; listeners are told
		// with null.
		this.m_CurrentState									= s;
		if (null != s)
		{
			this.m_CurrentState.Enter(this.m_Owner);
		}

		if (this._EventStateChanged != null)
			this._EventStateChanged(s);
	}

	public bool IsState(string name)
	{
		if (this.m_GlobalStates.FindIndex(rhs => rhs.name == name) != -1)
			return true;

		if (null == this.m_CurrentState)
			return false;

		return this.m_CurrentState.name == name;
	}

	public void RevertToPreviousState()
	{
		// ChangeState stores the current state as the previous one again, so two calls in a row
		// swap back.
		this.ChangeState(m_PreviousState);
	}
	#endregion
}
