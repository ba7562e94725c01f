/*
 * A boss unit that is immune from creation and is placed at z -400 before it starts moving. Its
 * skill is a breath custom state whose five animation keys each play all SKILL abilities. Every 3
 * to 7 completed attacks, it enters a fire-storm custom state that plays its SKILL_SUMMON
 * abilities up front. The SKILL effect string is split on '/': the first part is the breath effect
 * and the second the fire-storm effect. Both custom clips return to the previous state when they
 * end.
 */
using UnityEngine;

public class ActionJDragon : ActionUnits
{
    private const string ANIMATION_BREATH = "ANIMATION_BREATH";
    private const string ANIMATION_FIRESTOM = "ANIMATION_FIRESTOM";

    /// <summary>
    /// The number of attack ends still left before the next fire storm.
    /// </summary>
    private int m_nFireStomCount = 5;

    protected override void OnAwake()
    {
        _Ani.SetEvent("skl", ANIMATION_BREATH, "EventBreathStateExit", 1f);
        _Ani.SetEvent("s_skl", ANIMATION_FIRESTOM, "EventFireStomStateExit", 1f);
        base.OnAwake();
    }

    protected override void OnCreate()
    {
        // Set on creation and not cleared anywhere in this class.
        _Data._Immune = true;
        Vector3 pos = _Pos;
        pos.z = -400f;
        _Pos = pos;

        _StateMachine.ChangeState(State_Move.New(false));
        m_tmSkillCoolTime.Reset();

        // The integer overload excludes the maximum, so the count is 3 to 7.
        m_nFireStomCount = Random.Range(3,8);

        base.OnCreate();
    }
    private void ChangeBreathState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();
        info._Animation = ANIMATION_BREATH;
        // The five keys make the SKILL abilities play five times per breath.
        info._KeyList.Add(0.35f);
        info._KeyList.Add(0.45f);
        info._KeyList.Add(0.55f);
        info._KeyList.Add(0.67f);
        info._KeyList.Add(0.8f);
        info._KeyEvent = EventCustomStateUpdate;
        string[] split = _EFFECTS[eEffectType.SKILL].Split('/');
        if (split.Length >= 1)
        {
            info._Effect = split[0];
        }
        _StateMachine.ChangeState(State_Custom.New(info));
    }
    private void EventCustomStateUpdate()
    {
        int[] abilitys = _Data.GetAbility(BaseData.eAbilityType.SKILL);
        for (int i = 0; i < abilitys.Length; i++)
        {
            AbilityManager.Play(abilitys[i], this);
        }
    }
    private void EventBreathStateExit()
    {
        ReturnState();
    }
    public override void UseSkill()
    {
        // A breath or fire storm already in progress blocks a new skill use.
        if (_StateMachine.IsState(State_Custom._Name))
        {
            return;
        }
        M2Sound.Play("BOSS_SKILL07");
        ChangeBreathState();
    }
    public override void OnAttackEnd()
    {
        // Counts down on each attack end. For example, with a count of 3, the third call triggers
        // the fire storm and draws a new count.
        m_nFireStomCount--;
        if (m_nFireStomCount <= 0)
        {
            m_nFireStomCount = Random.Range(3,8);
            ChangeFireStomState();
        }
    }
    private void EventFireStomStateExit()
    {
        ReturnState();
    }
    private void ChangeFireStomState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();
        info._Animation = ANIMATION_FIRESTOM;

        string[] split = _EFFECTS[eEffectType.SKILL].Split('/');
        if (2 <= split.Length)
        {
            info._Effect = split[1];
        }

        // Summons are played at the moment the state starts, before the animation itself begins.
        int[] summons = _Data.GetAbility(BaseData.eAbilityType.SKILL_SUMMON);
        for (int i = 0; i < summons.Length; i++)
        {
            AbilityManager.Play(summons[i], this);
        }

        M2Sound.Play("BOSS_SKILL08");
        _StateMachine.ChangeState(State_Custom.New(info));
    }
}
