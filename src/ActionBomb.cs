/*
 * A projectile that flies along x in a sine-shaped arc to a chosen target position. When it
 * arrives, it plays its ATTACK abilities and attack effect and returns itself to GameObjectPool.
 * OnCreate chooses the target and derives the signed distance, speed and height offset. OnUpdate
 * uses these each frame to move the projectile and to detect arrival. If the data table's m_Sight
 * is non-zero, the target is a fixed offset behind the facing direction. Otherwise it is an enemy
 * found through the owner's sight, the owner's first targeting entry, or the projectile's own
 * position.
 */
using UnityEngine;

public class ActionBomb : BaseAction
{
    /// <summary>
    /// Starting y, used as the baseline of the arc.
    /// </summary>
    private float m_fYLimit = 0f;
    private Vector3 m_vTargetPosition = Vector3.zero;
    private float m_fDistance = 0f;
    private float m_fRemainDistance = 0f;

    private float m_fSpeed = 100f;
    private float m_fHeight = 150f;
    private float m_fHeightOffset = 120f;//상대적 위치가 메인타워보다 낮았을때 정확하게 커브를 그리기 위해 사용됨.

    protected override void OnAwake()
    {
        Transform[] list = transform.GetComponentsInChildren<Transform>();
        InsertEffectKey(ref list,"ef_follow_point");
    }

    protected override void OnCreate()
    {
        if(_Data._DataTable.m_Sight != 0)
        {
            m_vTargetPosition = _Pos;
            // For example, pos.x 100, m_Sight 300 and _Dir 1 give a target x of -200.
            m_vTargetPosition.x -= _Data._DataTable.m_Sight * _Data._Dir;
            if(_Owner)
            {
                // In this branch the descent is measured against the owner's height, not the
                // target's. Without an owner, m_fHeightOffset keeps its current value.
                m_fHeightOffset = _Pos.y - _Owner._Pos.y;
            }
        }
        else
        {
            BaseAction[] list = BaseAction._TARGET_LIST.ToArray();
            BaseAction[] target = System.Array.FindAll(list,
                delegate(BaseAction rhs)
                {
                    // Same-alliance entries are rejected, and with no owner every other entry
                    // passes. With an owner, dirDist = (ownerX - targetX) * _Dir must lie in [0,
                    // owner sight]. For example, owner x 500, _Dir 1, target x 300 and sight 250
                    // give 200, which passes.
                    if(_Data._Alliance == rhs._Data._Alliance)
                    {
                        return false;
                    }
                    if(null == _Owner)
                    {
                        return true;
                    }
                    float dirDist = (_Owner._PosX - rhs._PosX) * _Owner._Data._Dir;
                    if(_Owner._Data._Sight <  dirDist || dirDist < 0f)
                    {
                        return false;
                    }
                    return true;
                });

            // Only the first entry after sorting with TargetManager.comparerDirectionFar is used.
            System.Array.Sort(target,TargetManager.comparerDirectionFar);

            if(target.Length > 0)
            {
                m_vTargetPosition = target[0]._Pos;
            }
            else if(_Owner && _Owner._TargetingList.Count > 0)
            {
                m_vTargetPosition = _Owner._TargetingList[0]._Pos;
            }
            else
            {
                // With this fallback the distance is 0, so OnUpdate skips movement and the landing
                // test (0 * 0 <= 0) fires on the first update.
                m_vTargetPosition = _Pos;
            }

            m_fHeightOffset = _Pos.y - m_vTargetPosition.y;
        }

        m_fDistance = _Pos.x - m_vTargetPosition.x;
        // m_fDistance is signed; the remaining distance keeps its sign and landing triggers once
        // it reaches 0 or crosses it.
        m_fRemainDistance = m_fDistance;

        // The flight lasts 100 / |_DirectionMoveSpeed| seconds at any distance, e.g. 400 units at
        // speed 50 gives 800 units/s, which takes 0.5 s; the speed takes the distance's sign.
        m_fSpeed = m_fDistance / Mathf.Abs(_Data._DirectionMoveSpeed) * 100f;

        m_fYLimit = _Pos.y;
        
        _StateMachine.ChangeState(State_Idle_Battle.New());
        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        Vector3 pos = transform.position;
        // Guards both divisions by m_fDistance below.
        if(m_fDistance != 0f)
        {
            float deltaX = Time.deltaTime * m_fSpeed;
            m_fRemainDistance -= deltaX;
            pos.x -= deltaX;
            // The phase runs from -π·_Dir at launch to 0 at the target, so y is at the baseline at
            // both ends. For _Dir of 1 or -1 the peak is m_fHeight (150) above it at the midpoint.
            pos.y = m_fYLimit + Mathf.Sin(Mathf.PI * (m_vTargetPosition.x - pos.x) / m_fDistance * _Data._Dir) * (-m_fHeight * _Data._Dir);

            if(m_fDistance != 0f)
            {
                // This is a linear drop proportional to the share of distance covered. On arrival
                // the whole m_fHeightOffset has been subtracted, so the flight ends at start y
                // minus the offset.
                pos.y -= ((m_fDistance - m_fRemainDistance) / m_fDistance) * m_fHeightOffset;
            }

            transform.position = pos;
        }

        // The product turns zero or negative once the remaining distance reaches or passes zero in
        // the flight direction.
        if(m_fRemainDistance * m_fDistance <= 0f)
        {
            int[] abilitys = _Data.GetAbility(BaseData.eAbilityType.ATTACK);
            for(int i = 0; i < abilitys.Length; i++)
            {
                AbilityManager.Play(abilitys[i],this);
            }

            M2Effect.Play(_EFFECTS[eEffectType.ATTACK0],this);
            GameObjectPool.instance.ReturnObject(_ResourcePath,gameObject);
        }

        base.OnUpdate();
    }

    public override bool FindTargetList(BaseAction rhs)
    {
        // This unit never accepts any candidate as a target.
        return false;
    }
}
