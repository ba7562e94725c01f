/*
 * Object that computes damage itself before passing to ActionObjects: it ignores hits while dead
 * or untargetable, cuts damage by resistance minus penetration, adds 50% while asleep, and plays a
 * reflect effect for each damaged ability that fires.
 */
using UnityEngine;

public class ActionStunShield : ActionObjects
{
	public override bool TakeDamaged(BaseAction.DamageInfo info)
	{
		// 죽었을 때는 데미지 계산 식을 하지 않는다.
		if( _StateMachine.IsState(State_Dead._Name) )
			return false;
		
		if( _Data._IsTargeting == false )
			return false;
		
		
		// 기절 여부
		if( UnityEngine.Random.Range(0.0f, _Data._BlowResistance) < info._BlowChance )
			TakeBlow();
		
		// 피해량 계산
		int nDefense = 0;
		if( info._Penetration != -1 )
		{	// 방어력 * 0.01 * 받는 데미지
			// 계산된 내성치
			nDefense = Mathf.Max(0, _Data._ResistDamage - info._Penetration);
		}	
			
		// E.g. damage 200, resistance 30, penetration 10: defense 20, reduction 40, result 160.
		// Penetration -1 skips resistance entirely.
		int nDamage = Mathf.Max(0, info._Damage - (int)(nDefense * info._Damage * 0.01f));
		
		if( _StateMachine.IsState(State_Sleep._Name) )
			nDamage = (int)(nDamage * 1.5f);
		
		// 적용
		ChangeColor(0.07f, COLOR_DAMAGE);
		_Data._HP -= nDamage;
		
		// 죽었는지
		if( _Data._IsDead )
			_StateMachine.ChangeState(State_Dead.New(GameManager.GetRevivalTime(m_nRevivalCount)));
		
		
		// 피격시 점화 일 경우...
		int[] arrayAbilities = _Data.GetAbility(BaseData.eAbilityType.DAMAGED);
		for( int i = 0 ; i < arrayAbilities.Length ; ++i )
		{
			if( AbilityManager.Play(arrayAbilities[i], this) )
				M2Effect.Play("ef_O_wshd_dmg_reflect", this);
		}
		
		return base.TakeDamaged(info);
	}

	public ActionStunShield()
    {
    }
}
