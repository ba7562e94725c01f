/*
 * Projectile that damages at most a configured number of distinct opponents, then returns itself
 * to the pool. GiveDamaged records each hit target's create index, and FindTargetList and OnAttack
 * read that set to skip repeat hits and to stop once the limit is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionBullet : BaseAction 
{
	//
	public int				m_nAttackTarget;// = 1;
	//
	HashSet<int> m_TakeList = new HashSet<int>();






	protected override void OnAwake()
	{
	}

	protected override void OnCreate()
	{
		m_TakeList.Clear();

		if( _Owner )
			m_vStartPosition = _Owner._Pos;
		else
			m_vStartPosition = _Pos;
		

		//
		m_nAttackTarget = Mathf.Max(1, _Data._DataTable.m_BulletTarget);


		
		//
		_StateMachine.ChangeState(State_Bullet.instance);
		
		base.OnCreate();
	}

			

	//
	public override void OnAttack()
	{
		//
		if( m_TakeList.Count >= m_nAttackTarget )
		{
			ClearParticles();


			GameObjectPool.instance.ReturnObject(_ResourcePath, gameObject);
			return;
		}
		
		base.OnAttack();
	}
	
	public override void GiveDamaged(BaseAction target, int dmg)
	{	
		if( target )
			m_TakeList.Add(target._CreateIndex);

		base.GiveDamaged(target, dmg);
	}
	
	
	public override bool FindTargetList(BaseAction rhs)
	{
		if( _Data._Alliance == rhs._Data._Alliance )
			return false;

		if(  m_TakeList.Contains(rhs._CreateIndex) )
			return false;

		// Worked case: start x 100, Dir -1, target x 50 gives -50, so the target is rejected.
		float fDistance = (m_vStartPosition.x - rhs._PosX) * _Data._Dir;
		if( fDistance < 0 )
			return false;

		//
		if( m_TakeList.Count >= m_nAttackTarget )
			return false;

		// Accepted only when the bullet's current x lies on the other side of the target from the
		// start, signed by Dir, meaning the bullet has crossed it.
		float fLength = (_PosX - rhs._PosX) * _Data._Dir;
		return (fLength < 0);
	}
	
	public override  bool TakeBuff( BaseAction owner, int idx)
	{
		_Buff.Add(idx, owner, this);

		return base.TakeBuff(owner, idx);
	}
}
