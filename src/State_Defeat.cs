using UnityEngine;

/// <summary>
/// 게임이 끝났을 때.. 죽는 애니메이션 실행
/// </summary> 
public class State_Defeat : State<BaseAction>
{
	private static State_Defeat s_this = null;
	
	public State_Defeat()
	{
	}
	
	public static State_Defeat instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Defeat();
			return s_this;
		}
	}
	
	public override void Enter(BaseAction act) 
	{
		act._Ani.PlayAni("die");	
		// Unlike death, this plays no abilities, sound or removal from the unit list.
		M2Effect.Play(act._EFFECTS[BaseAction.eEffectType.DEAD], act);
		// 체력바 삭제 
		act.HideFollowEffect();
	}
}
