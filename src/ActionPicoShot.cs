/*
 * A projectile that flies from its owner's position to a random point 200 to 399 units to the left
 * of the owner's summon position. It travels along a sine arc that peaks 300 above its start. On
 * landing it summons its ATTACK_SUMMON abilities, plays its attack effect and returns to the pool.
 * The flight always moves toward -x (m_nDir is -1), and the remaining distance is tracked as an
 * absolute value.
 */
using UnityEngine;

public class ActionPicoShot : BaseAction
{
    private float m_fYLimit = 0f;
    private Vector3 m_vTargetPosition = Vector3.zero;
    private float m_fDistance = 0f;
    private float m_fRemainDistance = 0f;

    private float m_fSpeed = 100f;
    private float m_fHeight = 300f;
    private float m_fHeightOffset = 120f;

    private int m_nDir = -1;

    protected override void OnAwake()
    {
    }

    protected override void OnCreate()
    {
        m_nDir = -1;

        if(_Owner)
        {
            // Random.Range with integers excludes 400. DEFINE.PicoPosition supplies the target's y
            // and z, which the shot then copies, so the height offset below comes out 0.
            m_vTargetPosition = DEFINE.PicoPosition(_Owner._SummonPos.x + Random.Range(200,400) * m_nDir);
            Vector3 pos = _Pos;
            pos.y = m_vTargetPosition.y;
            pos.z = m_vTargetPosition.z;
            _Pos = pos;
        }
        else
        {
            // Without an owner the distance is 0, so the shot lands on its first update.
            m_vTargetPosition = _Pos;
        }

        m_fHeightOffset = _Pos.y - m_vTargetPosition.y;
        m_fDistance = _Pos.x - m_vTargetPosition.x;
        m_fRemainDistance = Mathf.Abs(m_fDistance);

        // The flight lasts 100 / _MoveSpeed seconds. For example, 300 units at move speed 50 gives
        // 600 units/s for 0.5 s.
        m_fSpeed = Mathf.Abs(m_fDistance) / _Data._MoveSpeed * 100f;

        m_fYLimit = _Pos.y;

        // The battle idle clip plays once at a tenth of normal speed.
        _Ani.SetWrapMode("bat_idl", WrapMode.Once);
        _Ani.SetAnimationSpeed("bat_idl",0.1f);

        _StateMachine.ChangeState(State_Idle_Battle.New());

        base.OnCreate();
    }
    protected override void OnUpdate()
    {
        Vector3 pos = transform.position;
        if(m_fDistance != 0f)
        {
            float delta = Time.deltaTime * m_fSpeed;
            m_fRemainDistance -= Mathf.Abs(delta);
            pos.x += delta * m_nDir;
            // For a target to the left, the phase runs from -π to 0. The shot therefore rises to
            // m_fHeight (300) at the midpoint and returns to m_fYLimit at the target.
            pos.y = m_fYLimit + Mathf.Sin(Mathf.PI * (m_vTargetPosition.x - pos.x) / m_fDistance) * (-m_fHeight);

            if(m_fDistance != 0f)
            {
                pos.y -= ((m_fDistance - m_fRemainDistance) / m_fDistance) * m_fHeightOffset;
            }

            transform.position = pos;
        }

        // Remaining distance is counted down by the absolute step, so landing triggers once it
        // reaches zero.
        if(m_fRemainDistance <= 0f)
        {
            int[] abilitys = _Data.GetAbility(BaseData.eAbilityType.ATTACK_SUMMON);
            for(int i = 0; i < abilitys.Length; i++)
            {
                // Uses Summon rather than Play for these abilities.
                AbilityManager.Summon(abilitys[i],this);
            }

            M2Effect.Play(_EFFECTS[eEffectType.ATTACK0],this);
            GameObjectPool.instance.ReturnObject(_ResourcePath,gameObject);
        }

        base.OnUpdate();
    }

    public override bool FindTargetList(BaseAction rhs)
    {
        return false;
    }
}
