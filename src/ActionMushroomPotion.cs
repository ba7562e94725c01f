/*
 * Mushroom variant that targets only living heroes of its own alliance, using the same readiness
 * gate and centred window.
 */
using UnityEngine;

public class ActionMushroomPotion : ActionMushroom 
{	

	public override bool FindTargetList(BaseAction rhs)
	{
		if( !m_bReady || m_tmReadyTime.IsProgress() )
			return false;
		
		if( _Data._Alliance != rhs._Data._Alliance )
			return false;

		if( rhs._Data._IsHero == false )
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
