/*
 * Drives a shielded skeleton that spawns immune and walking, and replaces its attack with a cycle
 * of custom states. An "atk" request lowers the shield if the unit is walking, then enters
 * defence. Defence ticks the skill timer each frame and raises the shield to walk again once an
 * attack is no longer ready. It launches the skill when the timer has run and the player base is
 * far enough ahead. The skill slides the unit, plays the SKILL abilities and strikes enemies at
 * key 0.6, and the end of its clip returns the unit to defence.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionSkeleton01 : ActionUnits
{
    private const string ANIMATION_SHIELD_DOWN = "ANIMATION_SHIELD_DOWN";
    private const string ANIMATION_SHIELD_UP = "ANIMATION_SHIELD_UP";
    private const string ANIMATION_SHIELD_SKL = "ANIMATION_SHIELD_SKL";

    #region End Dead

    public override void OnEndUnitDead()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("FBX/monster/M_skel01/M_skel01_bkn"), this.transform.position, Quaternion.identity) as GameObject;
        GameObject.Destroy(go, 3f);

        base.OnEndUnitDead();
    }

    #endregion End Dead

    #region Initialize

    protected override void OnAwake()
    {
        // These clip-end bindings chain the states: shield down leads to defence, shield up to
        // State_Move, and the skill back to defence.
        _Ani.SetEvent("s_dwn", ANIMATION_SHIELD_DOWN, "AnimationEventShieldDown", 1.0f);
        _Ani.SetEvent("s_up", ANIMATION_SHIELD_UP, "AnimationEventShieldUp", 1.0f);
        _Ani.SetEvent("s_skl", ANIMATION_SHIELD_SKL, "AnimationEventSkill", 1.0f);

        base.OnAwake();
    }

    protected override void OnCreate()
    {
        // Nothing in this class clears this flag, so ActionUnits refuses every blow, stun, sleep
        // and knockback aimed at this unit.
        _Data._Immune = true;

        _StateMachine.ChangeState(State_Move.New(false));

        m_tmSkillTime.Set(_Data._SkillCoolTime);

        base.OnCreate();
    }

    #endregion Initialize

    #region Change Animation

    public override void ChangeStateCheckAnimation(string animation_name)
    {
        if ("atk" == animation_name)
        {
            // Only an attack that interrupts walking plays the shield-down clip; from any other
            // clip the unit enters defence directly.
            if ("mov" == _Ani._PlayAniName)
                ChangeShieldDownState();
            else
                ChangeDefenceState();
        }
        else
        {
            base.ChangeStateCheckAnimation(animation_name);
        }
    }

    #endregion Change Animation

    #region Shield Down

    private void ChangeShieldDownState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_SHIELD_DOWN;

        _StateMachine.ChangeState(State_Custom.New(info));

        M2Sound.Play("MON_ATK10"); 

        M2Effect.Play("ef_M_skel01_s_dwn", this);
    }

    private void AnimationEventShieldDown()
    {
        ChangeDefenceState();
    }

    #endregion Shield Down

    #region Defence State

    private void ChangeDefenceState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = "bat_idl";
        info._UpdateEvent = DefenceStateUpdate;

        // Restarting the timer on each defence entry makes the skill wait a full timer period of
        // defence.
        m_tmSkillTime.Reset();

        _StateMachine.ChangeState(State_Custom.New(info));
    }

    private void DefenceStateUpdate()
    {
        m_tmSkillTime.Update();

        // Losing attack readiness takes priority over the skill check.
        if (false == IsReadyAttack())
        {
            ChangeShieldUpState();
        }
        else if (false == m_tmSkillTime.IsProgress())
        {
            BaseData baseData = GameManager._PlayerBase;

            if (null != baseData)
            {
                // The player base must be past the skill reach plus 300. At _PosX 100 with skill
                // speed 200, that means x above 600.
                float skillZoneEndPosX = _PosX + (_Data._DataTable.m_SkillMoveSpeed + 300);

                if (baseData.transform.position.x > skillZoneEndPosX)
                {
                    m_tmSkillTime.Reset();
                    ChangeSkillState();
                }
            }
        }
    }

    #endregion Defence State

    #region Shield Up

    private void ChangeShieldUpState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_SHIELD_UP;

        _StateMachine.ChangeState(State_Custom.New(info));
    }

    private void AnimationEventShieldUp()
    {
        _StateMachine.ChangeState(State_Move.New(false));
    }

    #endregion Shield Up

    #region Skill

    private void ChangeSkillState()
    {
        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();

        info._Animation = ANIMATION_SHIELD_SKL;
        info._KeyList.Add(0.6f);
        info._KeyEvent = EventSkillUpdate;
        info._UpdateEvent = SkillStateUpdate;

        m_tmSkillTime.Reset();

        _StateMachine.ChangeState(State_Custom.New(info));

        M2Effect.Play("ef_M_skel01_skl", this);
    }

    private void SkillStateUpdate()
    {
        // Sliding stops at 70% of the clip, after the 0.6 key has fired.
        if (_Ani._NormalizeTime >= 0.7f)
            return;
        
        Vector3 vPos = _Pos;

        vPos.x -= Time.deltaTime * _Data._DirectionSkillMoveSpeed;

        _Pos = vPos;
    }

    private void EventSkillUpdate()
    {
        int[] abilityValue = _Data.GetAbility(BaseData.eAbilityType.SKILL);

        for (int index = 0; index < abilityValue.Length; ++index)
            AbilityManager.Play(abilityValue[index], this);

        List<BaseAction> targets = BaseAction._TARGET_LIST.FindAll(delegate (BaseAction rhs)
        {
            if (rhs._Data._Alliance == _Data._Alliance)
                return false;

            // Hits only enemies from this unit's x up to x plus its sight, whichever way the unit
            // faces, and only types that DEFINE.IsObject accepts.
            if (rhs._PosX < _PosX || rhs._PosX > (_PosX + _Data._Sight))
                return false;

            if (false == DEFINE.IsObject(rhs._Data._DataType))
                return false;

            return true;
        });

        for (int index = 0; index < targets.Count; ++index)
        {
            // Damage equals the target's max HP with no blow chance. Penetration 1000 reduces any
            // resistance up to 1000 to zero in TakeDamaged, so before sleep, boss and element
            // modifiers the hit removes the target's full health.
            DamageInfo dInfo = new DamageInfo(this, targets[index]._Data._MaxHP, 0, 1000);

            targets[index].TakeDamaged(dInfo);
        }

        M2Sound.Play("MON_ATK10-1"); 
    }

    private void AnimationEventSkill()
    {
        ChangeDefenceState();
    }

    #endregion Skill

    #region Member Value

    /// <summary>
    /// The 3-second default is replaced in OnCreate by the table cooldown.
    /// </summary>
    private LcTimer m_tmSkillTime = new LcTimer(3f);

    #endregion Member Value
}
