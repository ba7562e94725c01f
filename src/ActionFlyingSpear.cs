/*
 * Thrown spear that picks a destination among opponents in sight, flies along +x at a fixed speed
 * while scrubbing its spin animation, and damages each opponent it crosses once. OnCreate picks
 * the first opponent after sorting with TargetManager.comparerDirectionFar, falling back to the
 * owner's first target and then its own position, and sets the remaining distance. OnUpdate moves
 * it, rebuilds the target list and plays the attack abilities when ready, and plays the dead
 * effect and returns it to the pool once the remaining distance reaches zero. GiveDamaged fills
 * the hit set that FindTargetList checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionFlyingSpear : BaseAction 
{
	/// <summary>
	/// Destination chosen in OnCreate; only its x feeds the distance.
	/// </summary>
	Vector3 m_vTargetPosition = Vector3.zero;
	/// <summary>
	/// Signed x gap, spawn x minus destination x; e.g. spawn 0, destination 600 gives -600.
	/// </summary>
	float m_fDistance;
	Animation m_Ani;
	/// <summary>
	/// Starts equal to m_fDistance and grows by each frame's movement; with -600 and speed 1000 it
	/// reaches zero after 0.6 seconds.
	/// </summary>
	float m_fRemainDistance;
	float bullet_speed = 1000;
	
	HashSet<int> m_TakeList = new HashSet<int>();
	
	//
	protected override void OnAwake()
	{
		m_Ani = gameObject.transform.GetChild(0).GetComponent<Animation>();
	}
	
	protected override void OnCreate()
	{
		m_TakeList.Clear();
		
		if( _Owner )
			m_vStartPosition = _Owner._Pos;
		else
			m_vStartPosition = _Pos;

		
		//
		BaseAction[] arrayTotalTargeting = _TARGET_LIST.ToArray();
		BaseAction[] arrayTargeting = Array.FindAll(arrayTotalTargeting, delegate(BaseAction rhs)
		{
			if( _Data._Alliance == rhs._Data._Alliance )
				return false;

			// 제일 멀리 위치한 적의 x 값을 구하기 위해서
			float fLength = (_PosX - rhs._PosX) * _Data._Dir;
			// Keeps opponents whose Dir-signed gap is from 0 to _Sight; e.g. Sight 500 passes 300
			// but rejects -50 and 700.
			if( _Data._Sight < fLength || fLength < 0 )
				return false;
			
			return true;
		});
		Array.Sort(arrayTargeting, TargetManager.comparerDirectionFar);
		
		if( arrayTargeting.Length > 0 )
			m_vTargetPosition = arrayTargeting[0]._Pos;
		else if(_Owner && 0 < _Owner._TargetingList.Count)
			m_vTargetPosition = _Owner._TargetingList[0]._Pos;
		else
			m_vTargetPosition = _Pos;
		
		//
		if( m_Ani )
		{
			m_Ani.Stop();
			m_Ani.Play();
		}
		
		//
		m_fDistance = _Pos.x - m_vTargetPosition.x;
		m_fRemainDistance = m_fDistance;

		//
		_StateMachine.ChangeState(State_Idle_Battle.New());
		
		base.OnCreate();
	}
	
	protected override void OnUpdate()
	{
		Vector3 pos = this.transform.position;
		
		// Scrubs the spin clip by flight progress: 0 at spawn, 1 when the remaining distance
		// reaches zero.
		if( m_Ani && m_Ani.GetClip("spear_spin") )
		{
			// 이펙트 재생 속도
			m_Ani["spear_spin"].normalizedTime = (m_fDistance - m_fRemainDistance) / m_fDistance;
		}
		
		//
		if( 0 != m_fDistance )
		{
			// 남은 거리
			float fMovement = Time.deltaTime * bullet_speed;
			m_fRemainDistance += fMovement;
			
			// 이동 시킴.
			pos.x += fMovement;
			this.transform.position = pos;
		}

		// 최대 거리를 끝났을 때는 사라지게함. (자기 자신은 아니다).
		if( m_fRemainDistance >= 0 )
		{
			Vector3 particlePos = this.transform.position;
			particlePos.y -= 288;// 48 * 6;

			// 일정 거리가 지나면 다른 형태로 변경.
			M2Effect.Play(_EFFECTS[eEffectType.DEAD], particlePos);
			GameObjectPool.instance.ReturnObject(_ResourcePath, gameObject);
		}
		
		//
		if( IsReadyAttack() )
		{
			BaseAction[] arrayTotalTargeting = _TARGET_LIST.ToArray();
			BaseAction[] arrayTargeting = Array.FindAll(arrayTotalTargeting, FindTargetList);
			
			// Rebuilt on each ready frame from opponents passing FindTargetList, so already-hit
			// ones drop out.
			_TargetingList.Clear();
			for( int i=0 ; i<arrayTargeting.Length; i++ )
			{
				_TargetingList.Add( arrayTargeting[i] );
			}

			//
			int[] arrayAbilities = _Data.GetAbility(BaseData.eAbilityType.ATTACK);
			for( int i = 0 ; i < arrayAbilities.Length ; ++i )
			{
				AbilityManager.Play(arrayAbilities[i], this);
			}	
		}	
		
		
		base.OnUpdate();
	}
	
	
	public override void GiveDamaged(BaseAction target, int dmg)
	{	
		if( target )
			m_TakeList.Add(target._CreateIndex);
			
		base.GiveDamaged(target, dmg);
	}
	
	/// <summary>
	/// Same crossing test as the bullet, with no cap on how many targets are hit.
	/// </summary>
	public override bool FindTargetList(BaseAction rhs)
	{
		if( _Data._Alliance == rhs._Data._Alliance )
			return false;
		
		if( m_TakeList.Contains(rhs._CreateIndex) )
			return false;
		
		float fDistance = (m_vStartPosition.x - rhs._PosX) * _Data._Dir;
		if( fDistance < 0 )
			return false;
		
		float fLength = (_PosX - rhs._PosX) * _Data._Dir;
		return (fLength < 0);
	}

}
