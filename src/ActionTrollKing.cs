/*
 * A boss placed at y -220, with z taken from DEFINE.YtoZ, that moves on creation. UseSkill has a
 * 49% chance of the standard skill state and a 51% chance of a custom state that is immune while
 * it runs. The custom state queues abilities 27331, 27332 and 27333 and plays one per animation
 * key, in order. When the custom clip ends, immunity is dropped and the boss attacks if ready,
 * otherwise it returns to its previous state. After the standard skill, a ready boss either
 * attacks or enters the custom state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionTrollKing : ActionUnits
{
    private const string ANIMATION_SKILL = "ANIMATION_SKILL";

    /// <summary>
    /// A queue of ability ids, consumed front first by the custom state's keys.
    /// </summary>
    private List<int> m_AbilityList = new List<int>();

    protected override void OnAwake()
    {
        // EventCustomStateExit is bound to the "s_atk" clip registered as ANIMATION_SKILL.
        _Ani.SetEvent("s_atk", ANIMATION_SKILL, "EventCustomStateExit", 1f);
        base.OnAwake();
    }

    protected override void OnCreate()
    {
        Vector3 pos = _Pos;
        pos.y = -220f;
        pos.z = DEFINE.YtoZ(_CardIndex,pos.y);
        _Pos = pos;

        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }
    private void EventCustomStateUpdate()
    {
        // Three keys consume the three queued ids. Any further call finds the list empty and does
        // nothing.
        if(m_AbilityList.Count > 0)
        {
            AbilityManager.Play(m_AbilityList[0],this);
            m_AbilityList.RemoveAt(0);
        }
    }
    private void EventCustomStateExit()
    {
        // Immunity from ChangeCustomState is lifted here.
        _Data._Immune = false;

        if(IsReadyAttack() == true)
        {
            _StateMachine.ChangeState(State_Attack.instance);
        }
        else
        {
            ReturnState();
        }
    }
    public override void UseSkill()
    {
        // The integer Random.Range gives 0 to 99, so values 51 to 99 (49 of 100) pick State_Skill.
        if(Random.Range(0,100) > 50)
        {
            _StateMachine.ChangeState(State_Skill.instance);
            M2Sound.Play("BOSS_SKILL02");
        }
        else
        {
            ChangeCustomState();
        }
    }
    public override void OnSkillEnd()
    {
        if(IsReadyAttack() == true)
        {
            if(Random.Range(0,100) > 50)
            {
                _StateMachine.ChangeState(State_Attack.instance);
            }
            else
            {
                ChangeCustomState();
            }
        }
        else
        {
            ReturnState();
        }
    }
    private void ChangeCustomState()
    {
        _Data._Immune = true;
        M2Sound.Play("BOSS_SKILL03");
        // Clearing first keeps leftover ids from an interrupted run out of the new queue.
        m_AbilityList.Clear();
        m_AbilityList.Add(27331);
        m_AbilityList.Add(27332);
        m_AbilityList.Add(27333);

        State_Custom.CustomStateInfo info = new State_Custom.CustomStateInfo();
        info._Animation = ANIMATION_SKILL;
        // Keys at 0.4, 0.55 and 0.75 pop abilities 27331, 27332 and 27333 in that order.
        info._KeyList.Add(0.4f);
        info._KeyList.Add(0.55f);
        info._KeyList.Add(0.75f);
        info._KeyEvent = EventCustomStateUpdate;
        info._Effect = "ef_B_kroll00_skl";
        _StateMachine.ChangeState(State_Custom.New(info));
    }
}
