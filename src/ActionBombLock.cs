/*
 * A projectile that arcs along x to a target and detonates there. On landing it plays its ATTACK
 * abilities and ATTACK0 effect and returns to the object pool. The target is one of the following,
 * in order of preference: m_Sight units behind the facing direction, the first owner-visible enemy
 * after sorting, the owner's first targeting entry, or its own position. OnCreate fixes the signed
 * distance, speed and vertical offset once. OnUpdate then advances x by a constant speed and
 * recomputes y from the covered fraction.
 */
using UnityEngine;

public class ActionBombLock : BaseAction
{
    /// <summary>
    /// Launch height, which the arc and the descent are measured from.
    /// </summary>
    private float m_fYLimit = 0f;
    private Vector3 m_vTargetPosition = Vector3.zero;
    private float m_fDistance = 0f;
    private float m_fRemainDistance = 0f;

    private float m_fSpeed = 100f;
    private float m_fHeight = 150f;
    /// <summary>
    /// If m_Sight is set and there is no owner, this keeps whatever value it already holds.
    /// </summary>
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
            // For example, _Pos.x 0, m_Sight 200 and _Dir -1 give a target x of 200.
            m_vTargetPosition.x -= _Data._DataTable.m_Sight * _Data._Dir;
            if(_Owner)
            {
                m_fHeightOffset = _Pos.y - _Owner._Pos.y;
            }
        }
        else
        {
            BaseAction[] list = BaseAction._TARGET_LIST.ToArray();
            BaseAction[] target = System.Array.FindAll(list,
            delegate(BaseAction rhs)
            {
                // An enemy qualifies when it lies between 0 and the owner's sight ahead of the
                // owner along the owner's _Dir. Without an owner, any other-alliance entry
                // qualifies.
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
                // Falling back to its own position leaves zero distance, so the bomb lands on its
                // first update.
                m_vTargetPosition = _Pos;
            }

            m_fHeightOffset = _Pos.y - m_vTargetPosition.y;
        }

        m_fDistance = _Pos.x - m_vTargetPosition.x;
        // The remaining distance starts equal to the signed distance and shrinks toward zero as x
        // advances.
        m_fRemainDistance = m_fDistance;

        // The flight time is 100 / |_DirectionMoveSpeed| seconds; the speed takes the distance's
        // sign.
        m_fSpeed = m_fDistance / Mathf.Abs(_Data._DirectionMoveSpeed) * 100f;

        m_fYLimit = _Pos.y;
        
        _StateMachine.ChangeState(State_Idle_Battle.New());
        base.OnCreate();
    }

    protected override void OnUpdate()
    {
        Vector3 pos = transform.position;
        if(m_fDistance != 0f)
        {
            float deltaX = Time.deltaTime * m_fSpeed;
            m_fRemainDistance -= deltaX;
            pos.x -= deltaX;
            // The phase goes from -π·_Dir to 0 over the flight, so y starts and ends on m_fYLimit.
            // For _Dir of ±1, y peaks 150 above it halfway.
            pos.y = m_fYLimit + Mathf.Sin(Mathf.PI * (m_vTargetPosition.x - pos.x) / m_fDistance * _Data._Dir) * (-m_fHeight * _Data._Dir);

            if(m_fDistance != 0f)
            {
                // The subtraction grows linearly to the full m_fHeightOffset at arrival, which
                // brings the end height down by that amount.
                pos.y -= ((m_fDistance - m_fRemainDistance) / m_fDistance) * m_fHeightOffset;
            }

            transform.position = pos;
        }

        // A sign flip or zero in the product means the target x has been reached or overshot.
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
        // Returns false for every candidate, so the bomb never takes targets through this path.
        return false;
    }
}
