/*
 * A unit that starts moving on creation. It plays three skill effects each time it uses its skill,
 * keeping handles to them so it can hide them when its death begins.
 */
using UnityEngine;

public class ActionPrincess : ActionUnits
{
    private EffectBase m_eff_skill_00;
    private EffectBase m_eff_skill_01;
    private EffectBase m_eff_skill_02;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));
        base.OnCreate();
    }
    public override void UseSkill()
    {
        // Each use overwrites the handles, so only the most recent three effects are hidden on
        // death.
        m_eff_skill_00 = M2Effect.Play("ef_U_princess00_skl00",this);
        m_eff_skill_01 = M2Effect.Play("ef_U_princess00_skl01",this);
        m_eff_skill_02 = M2Effect.Play("ef_U_princess00_skl02",this);

        base.UseSkill();
    }
    public override void OnSkillEnd()
    {
        base.OnSkillEnd();
    }

    public override void OnBeginUnitDead()
    {
        // Handles stay null until the skill has been used at least once.
        if(null != m_eff_skill_00)
        {
            m_eff_skill_00.Hide();
        }
        if(null != m_eff_skill_01)
        {
            m_eff_skill_01.Hide();
        }
        if(null != m_eff_skill_02)
        {
            m_eff_skill_02.Hide();
        }

        base.OnBeginUnitDead();
    }

}
