/*
 * A fireball that flies in a straight line at _MoveSpeed toward a target point. When it reaches
 * the target's x, it snaps to the target, plays its ATTACK abilities, clears its particles, plays
 * its attack effect and returns to the pool.
 */
using UnityEngine;

public class ActionPreyaFireball : BaseAction
{
    private float m_fRemainDistance = 0f;

    Vector3 m_vTargetPosition = Vector3.zero;
    Vector3 m_vDir = Vector3.zero;

    protected override void OnCreate()
    {
        // With m_Sight at 0, the target is not recomputed and m_vTargetPosition keeps its current
        // value.
        if(_Data._DataTable.m_Sight != 0)
        {
            m_vTargetPosition = _Pos;
            // For example, x 600, m_Sight 400 and _Dir 1 give a target x of 200.
            m_vTargetPosition.x -= _Data._DataTable.m_Sight * _Data._Dir;
            m_vTargetPosition.y = -235f; //캐릭터 기준 높이
        }

        // The remaining distance is counted in x only and keeps the sign of m_vDir.x until the
        // fireball reaches the target.
        m_fRemainDistance = _Pos.x - m_vTargetPosition.x;
        m_vDir = _Pos - m_vTargetPosition;
        // After normalizing, the fireball covers _MoveSpeed units per second along the line. If
        // the start equals the target, the vector stays zero.
        m_vDir.Normalize();

        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        float deltaX = m_vDir.x * Time.deltaTime * _Data._MoveSpeed;
        float deltaY = m_vDir.y * Time.deltaTime * _Data._MoveSpeed;

        m_fRemainDistance -= deltaX;

        Vector3 pos = transform.position;
        pos.x -= deltaX;
        pos.y -= deltaY;

        transform.position = pos;

        // If m_vDir.x is 0, the product is 0 at once, so a purely vertical or zero-length flight
        // ends on the first update.
        if(m_fRemainDistance * m_vDir.x <= 0f)
        {
            // Snapping hides any overshoot from the last frame's step.
            transform.position = m_vTargetPosition;

            int[] abilitys = _Data.GetAbility(BaseData.eAbilityType.ATTACK);
            for(int i = 0; i < abilitys.Length; i++)
            {
                AbilityManager.Play(abilitys[i],this);
            }

            ClearParticles();

            M2Effect.Play(_EFFECTS[eEffectType.ATTACK0],this);
            GameObjectPool.instance.ReturnObject(_ResourcePath,gameObject);
        }

        base.OnUpdate();
    }
}
