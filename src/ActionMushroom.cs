/*
 * Stationary unit that plays its ready animation until a timer finishes, then plays a start
 * animation whose event switches it to battle idle and opens targeting; it returns to the pool
 * when its attack ends. Targeting accepts living opponents within half of _Sight on either side of
 * it.
 */
using UnityEngine;
using System;

public class ActionMushroom : ActionUnits
{
	//
	protected bool m_bReady = false;
	protected LcTimer m_tmReadyTime = new LcTimer(1);
	
	protected override void OnAwake()
	{
		// The timer's finish event moves it from the ready animation to the start animation.
		m_tmReadyTime._EventFinish += new Action(EventReadyEnd);
		// Hooks EventAnimationStart to an animation event; that handler sets m_bReady, which
		// FindTargetList requires.
		_Ani.SetEvent("srt", "ANIMATION_START", "EventAnimationStart", 1);
		
		base.OnAwake();
	}
	
	
	protected override void OnCreate()
	{
		m_bReady = false;
		m_tmReadyTime.Reset();
		
		State_Custom.CustomStateInfo stateinfo = new State_Custom.CustomStateInfo();
		stateinfo._Animation = "m_idl";
		_StateMachine.ChangeState(State_Custom.New(stateinfo));

		base.OnCreate();
	}

	//
	const string ANIMATION_READY = "m_idl";
	const string ANIMATION_START = "ANIMATION_START";
	
	public override void OnAttackEnd()
	{
		GameObjectPool.instance.ReturnObject(_ResourcePath, gameObject);
	}

	protected override void OnUpdate()
	{
		m_tmReadyTime.Update();
		
		base.OnUpdate();
	}
	
	void EventReadyEnd()
	{
		State_Custom.CustomStateInfo stateinfo = new State_Custom.CustomStateInfo();
		stateinfo._Animation = ANIMATION_START;
		_StateMachine.ChangeState(State_Custom.New(stateinfo));

	}
	void EventAnimationStart()
	{
		m_bReady = true;
		_StateMachine.ChangeState(State_Idle_Battle.New());				
	}


	
	public override bool FindTargetList(BaseAction rhs)
	{
		if( !m_bReady || m_tmReadyTime.IsProgress() )
			return false;
		
		if( _Data._Alliance == rhs._Data._Alliance )
			return false;

		if( rhs._Data._IsDead == true )
			return false;

		//
		float fRightValue = Mathf.Max(_PosX + _Data._Sight / 2f , _PosX - _Data._Sight / 2f );
		float fLeftValue = Mathf.Min(_PosX + _Data._Sight / 2f , _PosX - _Data._Sight / 2f);
		if( rhs._PosX < fLeftValue || rhs._PosX > fRightValue )
			return false;
		
		
		return true;
	}
}
