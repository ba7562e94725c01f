/*
 * Walking skeleton unit that, when its death ends, spawns its broken model at its position and
 * destroys that copy three seconds later.
 */
using UnityEngine;

public class ActionSkeleton00 : ActionUnits
{
    #region End Dead

    public override void OnEndUnitDead()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("FBX/monster/M_skel00/M_skel00_bkn"), this.transform.position, Quaternion.identity) as GameObject;
        GameObject.Destroy(go, 3f);

        base.OnEndUnitDead();
    }

    #endregion End Dead

    #region Initialize

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    #endregion Initialize
}
