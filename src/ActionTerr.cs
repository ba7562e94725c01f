/*
 * A unit whose skill is driven by a separate animated object carrying AnimationTerrSkill. The
 * object's four callbacks are pointed at this unit on every creation. While the skill clip plays,
 * the unit's x follows the object and the unit is unbeatable. At the effect event it turns
 * invisible and plays a teleport effect. At the end it becomes visible again, loses unbeatable and
 * returns to the x it started from.
 */
using UnityEngine;

public class ActionTerr : ActionUnits
{
    private AnimationTerrSkill m_DummySkill;
    private float m_fStartSkillPosition;

    private bool m_bFollowMap = false;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    protected override void OnCreate()
    {
        // The skill object is created on the first OnCreate and reused afterwards.
        if (m_DummySkill == null)
        {
            // Loads the skill prefab from Resources and attaches the component to the child that
            // holds the Animation.
            GameObject newObj = Instantiate(Resources.Load("FBX/unit/U_Terr/U_Terr00_skl_mov")) as GameObject;
            Animation ani = newObj.GetComponentInChildren<Animation>();
            m_DummySkill = ani.gameObject.AddComponent<AnimationTerrSkill>();
        }

        // Rebinding on each create points the callbacks at this unit's handlers even when the
        // object already exists.
        m_DummySkill._EventAnimationUpdate = UpdateAnimationSkillMove;
        m_DummySkill._EventAnimationEffect = UpdateAnimationSkillEffect;
        m_DummySkill._EventAnimationStart = UpdateAnimationStart;
        m_DummySkill._EventAnimationEnd = UpdateAnimationEnd;

        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }
    private void UpdateAnimationSkillMove()
    {
        // Called every frame while the skill clip plays.
        _PosX = m_DummySkill._PosX;
    }
    private void UpdateAnimationSkillEffect()
    {
        _MaterialController.ChangeColor(new Color(1f, 1f, 1f, 0f));
        M2Effect.Play("ef_U_Terr00_teleport",this);
    }
    private void UpdateAnimationStart()
    {
        _Data._Unbeatable = true;
        // Remembered so that UpdateAnimationEnd can put the unit back where the skill began.
        m_fStartSkillPosition = _PosX;
    }
    private void UpdateAnimationEnd()
    {
        _MaterialController.ChangeColor(new Color(1f, 1f, 1f, 1f));
        _Data._Unbeatable = false;
        _PosX = m_fStartSkillPosition;
    }

    public override void UseSkill()
    {
        // The skill is not started if the object is missing, but the base skill still runs.
        if (m_DummySkill)
        {
            m_DummySkill.StartAnimation(_PosX);
        }
        base.UseSkill();
    }
    public override void OnSkillEnd()
    {
        //캐릭터를 지우면서 가끔씩 터짐
        if(_StateMachine.IsState(State_Dead._Name) == true)
        {
            return;
        }

        // The attack-ready flag is cleared before the next state is chosen.
        m_bReadyattack = false;

        if(_IsMove == true)
        {
            _StateMachine.ChangeState(State_Move.New(false));
        }
        else if(m_tmAttackDelay.IsProgress() == false)
        {
            _StateMachine.ChangeState(State_Idle_Battle.New());
        }
        else
        {
            _StateMachine.ChangeState(State_Idle_Battle.New());
        }
    }
}
