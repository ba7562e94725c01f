using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 유닛 유틸리티용 상태
/// - 특정 애니메이션을 동작시킨다
/// - 동작시킬 이펙트를 새팅 & 키 시간을 정할 수 있다(총 3개 사용 가능)
/// - 키를 가지고 있으면서 시간이 되면 행동을 취할 수 있다(키 시간이 지나면 키 삭제)
/// - 실행 시간이 되었을 경우 해줘야하는 액션이 있다
/// - 무슨 상황이든 초기화를 모두 해줘야하는 경우가 있다
/// - 연결된 유틸리티가 종료되면 해줘야하는 액션이 있다
/// </summary>
public class State_Custom : State<BaseAction>
{
	/// <summary>
	/// 유틸리티가 가지고 있는 정보를 가진 클래스
	/// </summary>
	public class CustomStateInfo
	{
		/// <summary>
		/// 시간이 되었을 때 해줘야하는 행동
		/// </summary>
		public System.Action _KeyEvent = null;
		
		/// <summary>
		/// 유틸리티가 동작될 때마다 실행되는 업데이트 함수
		/// </summary>
		public System.Action _UpdateEvent = null;
		
		/// <summary>
		/// 유틸리티가 종료될 때 해줘야하는 함수
		/// </summary>
		public System.Action _Exit = null;
		
		
		/// <summary>
		/// 실행 시킬 애니메이션 이름
		/// </summary>
		public string _Animation = string.Empty;
		
		/// <summary>
		/// 동작시킬 이펙트
		/// </summary>
		public string _Effect = string.Empty;
		
		/// <summary>
		/// 키 리스트
		/// </summary>
		public List<float> _KeyList = new List<float>();
	}
	
	
	
	// --------------------------------------------------
	
	private static State_Custom s_this;
	
	/// <summary>
	/// Each instance owns its info; New builds a separate state per utility, while the shared
	/// instance carries an empty one.
	/// </summary>
	private CustomStateInfo m_Info = new CustomStateInfo();
	
	private List<float> m_KeyList = new List<float>();
	
	
	
	private State_Custom(CustomStateInfo info)
	{
		m_Info = info;
	}
	
	static State_Custom()
	{
		_Name = instance.ToString();		
	}
	
	public static State_Custom instance 
	{
		get 
		{
			if(s_this == null) s_this = new State_Custom(new CustomStateInfo());
			return s_this;
		}
	}
	
	public static State_Custom New(CustomStateInfo info)
	{
		return new State_Custom(info);
	}
	
	public static string _Name {get; set;}
	
	
	
	public override void Enter(BaseAction act)
	{
		// Keys are copied on every Enter so re-entering replays all key times; the source list in
		// the info is never consumed.
		m_KeyList = new List<float>(m_Info._KeyList);
		
		act._Ani.PlayAni(m_Info._Animation);
		
		M2Effect.Play(m_Info._Effect, act);		
	}
	
	public override void Execute(BaseAction act) 
	{
		// Iterates a snapshot because the live list shrinks inside the loop.
		float[] keys = m_KeyList.ToArray();
		
		for(int i=0; i<keys.Length; ++i)
		{
			// Removes from the front, so key times must be listed in ascending order; each key
			// fires its event once, and several can fire in one frame.
			if(keys[i] <= act._Ani._NormalizeTime)
			{
				m_KeyList.RemoveAt(0);
				
				if(null != m_Info._KeyEvent) m_Info._KeyEvent();
			}
		}
		
		// Runs every frame, after any due key events.
		if(null != m_Info._UpdateEvent) m_Info._UpdateEvent();		
	}
			
	public override void Exit(BaseAction act)
	{
		if(null != m_Info._Exit) m_Info._Exit();
	}
}
