/*
 * Drives a walking unit whose skill plays ability 3029 with an effect and a sound, then switches
 * to State_IgnoreMove when the "skl" clip ends. UseSkill refuses when the zone around the unit
 * crosses the dead lines, or while a custom state runs.
 */
using UnityEngine;
using System;

public class ActionGoblin : ActionUnits
{
    private const string ANIMATION_SKILL = "ANIMATION_SKILL";

    #region Initialize

    protected override void OnAwake()
    {
        Transform[] trans = transform.GetComponentsInChildren<Transform>();

        InsertEffectKey(ref trans, "Weapon_N");

        _Ani.SetEvent("skl", ANIMATION_SKILL, "EventCustomStateExit", 1f);

        base.OnAwake();
    }

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    #endregion Initialize

    #region Void Method

    private void EventCustomStateExit()
    {
        _StateMachine.ChangeState(State_IgnoreMove.New());
    }

    #endregion Void Method

    #region Skill Bomb

    public override void UseSkill()
    {
        // The zone reaches m_SkillMoveSpeed + 100 on both sides. With _PosX 500 and skill speed
        // 200 it spans 200 to 800, and Min/Max keep the ends in order even when the sum is
        // negative.
        float rangeMin = Mathf.Min(_PosX - (_Data._DataTable.m_SkillMoveSpeed + 100), _PosX + (_Data._DataTable.m_SkillMoveSpeed + 100));
        float rangeMax = Mathf.Max(_PosX - (_Data._DataTable.m_SkillMoveSpeed + 100), _PosX + (_Data._DataTable.m_SkillMoveSpeed + 100));

        if (GameManager._DeadLineMin > rangeMin || GameManager._DeadLineMax < rangeMax)
            return;

        if (_StateMachine.IsState(State_Custom._Name))
            return;

        ChangeCustomState();
    }

    private void ChangeCustomState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_SKILL;
        info._Effect = "ef_M_kbln_skl";

        // The ability plays at once, before the state change, and not on an animation key.
        AbilityManager.Play(3029, this);

        _StateMachine.ChangeState(State_Custom.New(info));

        M2Sound.Play("MON_ATK11_1");
    }

    #endregion Skill Bomb
}
