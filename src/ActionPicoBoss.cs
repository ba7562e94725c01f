/*
 * A boss unit placed at y -160 and z -400 that moves on creation. While alive, it plays ability
 * 27201 whenever its 0.25 timer runs out.
 */
using UnityEngine;

public class ActionPicoBoss : ActionUnits
{
    private LcTimer m_tmAttack = new LcTimer(0.25f);

    protected override void OnCreate()
    {
        Vector3 pos = _Pos;
        pos.y = -160f;
        pos.z = -400f;
        _Pos = pos;

        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        // The base update runs first, so the death check below sees this frame's state.
        base.OnUpdate();

        if(_Data._IsDead == true)
        {
            return;
        }

        m_tmAttack.Update();
        // The timer is restarted right after each play, so the ability fires at most once per
        // update.
        if(m_tmAttack.IsProgress() == false)
        {
            AbilityManager.Play(27201,this);
            m_tmAttack.Reset();
        }
    }
}
