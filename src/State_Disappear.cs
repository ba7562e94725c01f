using UnityEngine;

/// <summary>
/// 사라져야할 때
/// </summary>
public class State_Disappear : State<BaseAction>
{
	private static State_Disappear s_this = null;
	
	public State_Disappear()
	{
	}
	
	public static State_Disappear instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Disappear();
			return s_this;
		}
	}
	
	public override void Enter(BaseAction act) 
	{
		// HP is zeroed first so anything checking health treats the unit as gone.
		act._Data._HP = 0f;
		
		// 현재 글로벌로 돌고 있는 상태값들을 모두 삭제한다
		act._StateMachine.RemoveAllGlobalState();
		
		// 애니메이션 실행
		act._Ani.PlayAni("tmn");
		
		// 이벤트 등록 ..
		act._Ani._EventDisappearEnd += EventDisappearEnd;
		
		// 체력바 삭제 
		act.HideFollowEffect();
		
		BaseAction.REMOVE(act);
		
		// 이펙트
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.DEAD], act);
		
		// 유닛 죽을 때 사운드
		M2Sound.Play(act._Data._DataTable.m_DeadSound);
	}
	
	public override void Exit(BaseAction act) 
	{
		// 이벤트 해제
		act._Ani._EventDisappearEnd -= EventDisappearEnd;
	}
	
	/// <summary>
	/// Unlike death, the object always returns to the pool, with no revival check.
	/// </summary>
	public void EventDisappearEnd(object obj)
	{
		BaseAction act = obj as BaseAction;
		GameObjectPool.instance.ReturnObject(act._ResourcePath, act.gameObject);
	}
}
