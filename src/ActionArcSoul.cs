/*
 * A unit that fades in while it plays its start animation, switches to moving at the end of it,
 * and fades out while its "die" animation plays. OnCreate sets alpha to 0 and queues a custom
 * state whose update event raises alpha with the animation's normalized time. When the unit has an
 * owner, OnCreate also rebuilds its data from card table rows. EventAnimationStart then forces
 * full opacity and starts State_Move.
 */
using UnityEngine;

public class ActionArcSoul : ActionUnits
{
    private const string ANIMATION_START = "ANIMATION_START";

    protected override void OnAwake()
    {
        // Binds the "srt" clip under ANIMATION_START to EventAnimationStart, which ends the intro
        // by switching to State_Move.
        _Ani.SetEvent("srt", ANIMATION_START, "EventAnimationStart", 1f);
        base.OnAwake();
    }
    protected override void OnCreate()
    {
        // Starts invisible so the update event can ramp alpha up from 0.
        _MaterialController.ChangeColor(new Color(1f, 1f, 1f, 0f));

        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();
        info._Animation = ANIMATION_START;
        // The key at 0.66 runs EventAnimationKey, which plays the two effects.
        info._KeyList.Add(0.66f);
        info._KeyEvent = EventAnimationKey;
        info._UpdateEvent = EventAnimationStartUpdate;

        //let copy image
        if(_Owner)
        {
            CardTableRow ownerRow = TableManager._CARD.GetRow(_CardIndex);
            CardTableRow selfRow = TableManager._CARD.GetRow(_Owner._CardIndex);
            // The tables come from the row for this unit's own _CardIndex, the enchant from the
            // row for the owner's _CardIndex, and the alliance from the owner. An empty
            // ItemTableRow is passed.
            _Data.Create(ownerRow.m_DataTable, ownerRow.m_AddtionDataTable, ownerRow.m_LevelDataTable, selfRow.m_Enchant, _Owner._Data._Alliance, new ItemTableRow()); 
        }

        _StateMachine.ChangeState(State_Custom.New(info));

        base.OnCreate();
    }

    private void EventAnimationStart()
    {
        _StateMachine.ChangeState(State_Move.New(false));
        _MaterialController.ChangeColor(new Color(1f, 1f, 1f, 1f));
    }
    private void EventAnimationKey()
    {
        M2Effect.Play("ef_U_main01_bottom",this);
        M2Effect.Play("ef_U_main01_eye",this);
    }
    private void EventAnimationStartUpdate()
    {
        _MaterialController.ChangeColor(new Color(1f, 1f, 1f, _Ani._NormalizeTime));
    }

    protected override void OnUpdate()
    {
        if(_Ani._PlayAniName == "die")
        {
            // Alpha falls as the clip plays: at 0.25 of the way through "die", alpha is 0.75.
            _MaterialController.ChangeColor(new Color(1f, 1f, 1f, 1f - _Ani._NormalizeTime));
        }

        base.OnUpdate();
    }
}
