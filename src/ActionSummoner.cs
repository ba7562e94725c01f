/*
 * Drives a unit whose skill plays the "skl" clip and summons one creature per animation hit event.
 * The hit and end handlers are attached when the skill starts and removed by the state's exit, so
 * repeated skills do not stack them.
 */
using UnityEngine;

public class ActionSummoner : ActionUnits
{
    protected int m_nSummonCount;
    #region Initialize

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    #endregion Initialize

    #region Skill Summon

    public override void UseSkill()
    {
        ChangeCustomState();
    }

    private void ChangeCustomState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = "skl";
        info._Exit = EventSkillExit;

        info._Effect = _EFFECTS[eEffectType.SKILL];

        _Ani._EventSkillHit += EventSkillHit;
        _Ani._EventSkillEnd += EventSkillEnd;

        M2Sound.Play(_Data._DataTable.m_SkillSound);

        m_tmSkillCoolTime.Reset();
        m_nSummonCount = 0;

        _StateMachine.ChangeState(State_Custom.New(info));
    }

    private void EventSkillExit()
    {
        _Ani._EventSkillHit -= EventSkillHit;
        _Ani._EventSkillEnd -= EventSkillEnd;
    }

    public void EventSkillHit(object obj)
    {
        int[] abilityValue = _Data.GetAbility(BaseData.eAbilityType.SKILL);

        // Each hit uses the next SKILL ability, so with two abilities a third hit summons nothing.
        // The count rises every time, and a missing row is skipped but still counted.
        if (m_nSummonCount < abilityValue.Length)
        {
            AbilityTableRow abilityRow = TableManager._ABILITY.GetRow(abilityValue[m_nSummonCount]);

            if (null != abilityRow)
            {
                AbilityManager.Summon(_SummonPos, abilityRow.m_Summon, this);
            }
        }

        m_nSummonCount++;
    }

    public void EventSkillEnd(object obj)
    {
        base.OnSkillEnd();
    }

    #endregion Skill Summon
}
