/*
 * Drives a boss unit that walks in, plays a numbered effect on each attack hit, and alternates
 * between two immune custom states. After a normal attack ends with the cooldown run out, the
 * timer restarts and the dark lightning state plays the SKILL_SUMMON abilities at key 0.5.
 * UseSkill starts the earth quake state, which plays the SKILL abilities at its own key. OnAwake
 * binds the "skl" and "s_skl" clips to methods that clear _Data._Immune and call ReturnState.
 * OnUpdate ticks the cooldown, and on death both glow effects are hidden four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionBossBB : ActionUnits
{
    private const string ANIMATION_EARTH_QUAKE = "ANIMATION_EARTH_QUAKE";
    private const string ANIMATION_DARK_LIGHTNING = "ANIMATION_DARK_LIGHTNING";

    #region Initialize

    protected override void OnAwake()
    {
        Transform[] trans = transform.GetComponentsInChildren<Transform>();

        InsertEffectKey(ref trans, "ef_follow_point01");
        InsertEffectKey(ref trans, "ef_follow_point02");
        InsertEffectKey(ref trans, "ef_follow_point03");
        InsertEffectKey(ref trans, "ef_follow_point04");
        InsertEffectKey(ref trans, "ef_follow_point05");

        // These bindings are the only place in this class where _Immune is cleared after either
        // skill, so both skill clips must keep reaching their bound point.
        _Ani.SetEvent("skl", ANIMATION_EARTH_QUAKE, "EventEarthQuakeStateExit", 1f);
        _Ani.SetEvent("s_skl", ANIMATION_DARK_LIGHTNING, "EventDarkLightningStateExit", 1f);

        base.OnAwake();
    }

    protected override void OnCreate()
    {
        Vector3 vPos = _Pos;
        // Fixes the depth at -400, whatever z the spawn gave.
        vPos.z = -400f;
        _Pos = vPos;

        // Replaces the 30-second field default with the table cooldown.
        m_tmCoolTime.Set(_Data._SkillCoolTime, true);

        m_effBelt = M2Effect.Play("ef_B_bb00_belt_glow", this);
        m_effEye = M2Effect.Play("ef_B_bb00_eye_glow", this);

        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    #endregion Initialize

    #region Update

    protected override void OnUpdate()
    {
        m_tmCoolTime.Update();

        base.OnUpdate();
    }

    #endregion Update

    #region Attack

    public override void ChangeStateCheckAnimation(string animation_name)
    {
        if ("atk" == animation_name)
        {
            // The count restarts each time "atk" is requested, so the first hit plays
            // "ef_B_bb00_atk00", the next "ef_B_bb00_atk01", and so on.
            attack_count = 0;
        }

        base.ChangeStateCheckAnimation(animation_name);
    }

    public override void OnAttack()
    {
        M2Effect.Play("ef_B_bb00_atk0" + attack_count, this);

        ++attack_count;
    }

    public override void OnAttackEnd()
    {
        // Dark lightning follows a normal attack only when the cooldown has run out. The timer
        // restarts first, so the next trigger waits a full cooldown.
        if (false == m_tmCoolTime.IsProgress())
        {
            m_tmCoolTime.Reset();

            ChangeDarkLightStomState();
        }
    }

    private void ChangeDarkLightStomState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_DARK_LIGHTNING;
        info._Effect = "ef_B_bb00_s_skl00";

        info._KeyList.Add(0.5f);
        info._KeyEvent = EventLightningUpdate;
        // While this flag is set, ActionUnits refuses blows, stuns, sleep and knockback;
        // EventDarkLightningStateExit clears it.
        _Data._Immune = true;

        _StateMachine.ChangeState(State_Custom.New(info));
        M2Sound.Play("BOSS_SKILL06"); 
    }

    private void EventLightningUpdate()
    {
        int[] abilityValue = _Data.GetAbility(BaseData.eAbilityType.SKILL_SUMMON);

        // An empty ability array plays nothing.
        for (int index = 0; index < abilityValue.Length; ++index)
            AbilityManager.Play(abilityValue[index], this);
    }

    private void EventDarkLightningStateExit()
    {
        _Data._Immune = false;

        ReturnState();
    }

    #endregion Attack

    #region End Dead
    
    public override void OnBeginUnitDead()
    {
        StartCoroutine(HideEffect());

        base.OnBeginUnitDead();
    }

    private IEnumerator HideEffect()
    {
        // The glows stay on for four seconds after death begins; the checks below skip effects
        // that no longer exist.
        yield return new WaitForSeconds(4);

        if (m_effBelt)
            m_effBelt.Hide();

        if (m_effEye)
            m_effEye.Hide();
    }

    #endregion End Dead

    #region Skill

    public override void UseSkill()
    {
        // Either custom state, earth quake or dark lightning, blocks a new skill, so one cannot
        // replace the other partway through.
        if (_StateMachine.IsState(State_Custom._Name))
            return;

        ChangeEarthQuake();
    }

    private void ChangeEarthQuake()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_EARTH_QUAKE;
        info._Effect = "ef_B_bb00_skl00";

        info._KeyList.Add(0.5f);
        info._KeyEvent = EventEarthQuakeUpdate;

        _Data._Immune = true;

        _StateMachine.ChangeState(State_Custom.New(info));
        
        M2Sound.Play("BOSS_SKILL09"); 
    }

    private void EventEarthQuakeUpdate()
    {
        int[] abilityValue = _Data.GetAbility(BaseData.eAbilityType.SKILL);

        for (int index = 0; index < abilityValue.Length; ++index)
            AbilityManager.Play(abilityValue[index], this);
    }

    private void EventEarthQuakeStateExit()
    {
        _Data._Immune = false;

        ReturnState();
    }

    #endregion Skill

    #region Member Value

    /// <summary>
    /// The 30-second default is overwritten in OnCreate.
    /// </summary>
    private LcTimer m_tmCoolTime = new LcTimer(30f);

    private EffectBase m_effBelt;
    private EffectBase m_effEye;

    /// <summary>
    /// Index of the next attack effect; ChangeStateCheckAnimation resets it.
    /// </summary>
    private int attack_count = 0;

    #endregion Member Value
}
