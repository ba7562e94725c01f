/*
 * A mine-style projectile that always searches for a target from its own position and then flies a
 * sine arc along x to it. On arrival it plays its ATTACK abilities and attack effect and returns
 * to the object pool. Unlike an owner-based search, the sight window here uses this projectile's
 * own _PosX, _Sight and _Dir. If no enemy qualifies, it falls back to the owner's first targeting
 * entry, then to its own position.
 */
using UnityEngine;

public class ActionBombMine : BaseAction
{
    /// <summary>
    /// Launch y, the baseline the arc is added to.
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
        BaseAction[] list = BaseAction._TARGET_LIST.ToArray();
        BaseAction[] target = System.Array.FindAll(list,
        delegate(BaseAction rhs)
        {
            if(_Data._Alliance == rhs._Data._Alliance)
            {
                return false;
            }
            // The gap is positive when the enemy lies ahead along _Dir. For example, x 400, enemy
            // x 250 and _Dir 1 give 150, which is kept if _Sight is at least 150.
            float dirDist = (_PosX - rhs._PosX) * _Data._Dir;
            if(_Data._Sight <  dirDist || dirDist < 0f)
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
            m_vTargetPosition = _Pos;
        }


        // The mine descends by this amount over the flight so that it ends at the target's height.
        m_fHeightOffset = _Pos.y - m_vTargetPosition.y;

        m_fDistance = _Pos.x - m_vTargetPosition.x;
        m_fRemainDistance = m_fDistance;

        // The flight takes 100 / |_DirectionMoveSpeed| seconds regardless of distance. For
        // example, 300 units at speed 25 gives 1200 units/s for 0.25 s. The speed carries the
        // distance's sign.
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
            // At launch and at arrival the sine term is 0. Halfway, it adds m_fHeight (150) for
            // _Dir of ±1.
            pos.y = m_fYLimit + Mathf.Sin(Mathf.PI * (m_vTargetPosition.x - pos.x) / m_fDistance * _Data._Dir) * (-m_fHeight * _Data._Dir);

            if(m_fDistance != 0f)
            {
                pos.y -= ((m_fDistance - m_fRemainDistance) / m_fDistance) * m_fHeightOffset;
            }

            transform.position = pos;
        }

        // Fires once the remaining distance has reached or crossed zero. A zero distance fires on
        // the first update.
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
        // Never reports any candidate as a target.
        return false;
    }

}
