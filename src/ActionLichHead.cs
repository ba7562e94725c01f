/*
 * A unit that plays its start animation while immune, and at the end of it switches to moving and
 * calls MOVE_ALL with the LEFT alliance. Immunity is not cleared in this class.
 */
using UnityEngine;

public class ActionLichHead : ActionUnits
{
    private const string ANIMATION_START = "ANIMATION_START";

    protected override void OnAwake()
    {
        // EventAnimationLichHeadStart is bound to the "srt" clip registered as ANIMATION_START.
        _Ani.SetEvent("srt", ANIMATION_START, "EventAnimationLichHeadStart", 1f);
        base.OnAwake();
    }
    protected override void OnCreate()
    {
        _Ani.PlayAni(ANIMATION_START);
        _Data._Immune = true;
        base.OnCreate();
    }

    private void EventAnimationLichHeadStart()
    {
        _StateMachine.ChangeState(State_Move.New(false));
        MOVE_ALL(DEFINE.eAlliance.LEFT);
    }
}
