/*
 * Moves a projectile along a half-sine arc from its spawn point to a target x, then plays its
 * ATTACK abilities and returns to the pool. OnCreate fixes the target, a signed horizontal speed
 * and the arc height. OnUpdate advances x and computes y each frame until y falls below the
 * starting height.
 */
using UnityEngine;

public class ActionParabola : BaseAction
{
    #region Initialize

    protected override void OnAwake()
    {
    }

    protected override void OnCreate()
    {
        // A positive table sight sets the landing point at -Sight * _Dir from the spawn point,
        // with no target search.
        if (_Data._DataTable.m_Sight > 0)
        {
            m_vTargetPosition = this._Pos;
            m_vTargetPosition.x -= _Data._DataTable.m_Sight * _Data._Dir;
        }
        else
        {
            BaseAction[] baseActions = _TARGET_LIST.ToArray();
            BaseAction[] targetList = System.Array.FindAll(baseActions, delegate(BaseAction rhs)
            {
                if (_Data._Alliance == rhs._Data._Alliance)
                    return false;

                if (null == _Owner)
                    return true;

                // An enemy counts only when it lies between 0 and the owner's sight along the
                // owner's direction; without an owner, every enemy qualifies.
                float findDistance = (_Owner._PosX - rhs._PosX) * _Owner._Data._Dir;

                if (_Owner._Data._Sight < findDistance || findDistance < 0.0f)
                    return false;

                return true;
            });

            System.Array.Sort(targetList, TargetManager.comparerDirectionFar);

            if (targetList.Length > 0)
                m_vTargetPosition = targetList[0]._Pos;
            else
                m_vTargetPosition = _Pos;
        }

        m_fDistance = _Pos.x - m_vTargetPosition.x;
        // Because the speed is derived from the distance, the flight always lasts
        // |_DirectionMoveSpeed| / 100 seconds. A distance of 300 with move speed 150 gives 200 per
        // second and lands after 1.5 seconds.
        m_fSpeed = (m_fDistance / Mathf.Abs(_Data._DirectionMoveSpeed)) * 100f;
        m_fYLimit = _Pos.y;

        // Height is 80% of the distance, clamped to 50..250: a distance of 300 gives 240, and 400
        // gives 250.
        m_fHeight = Mathf.Abs(m_fDistance * 0.8f);
        m_fHeight = Mathf.Max(50f, m_fHeight);
        m_fHeight = Mathf.Min(250f, m_fHeight);

		_StateMachine.ChangeState(State_Idle_Battle.New());

        base.OnCreate();
    }

    #endregion Initialize

    #region Update Method

    protected override void OnUpdate()
    {
        Vector3 vPos = base.transform.position;

        if (m_fDistance != 0.0f)
        {
            vPos.x -= Time.deltaTime * m_fSpeed;
            // With _Dir 1, the sine is 0 at the start, lifts y m_fHeight above the start halfway,
            // returns to 0 at the target, and turns negative past it.
            vPos.y = m_fYLimit + (Mathf.Sin(Mathf.PI * (m_vTargetPosition.x - vPos.x) / m_fDistance * _Data._Dir) * (-m_fHeight * _Data._Dir));
            base.transform.position = vPos;
        }

        // Falling below the start height therefore marks the impact.
        if (m_fYLimit > vPos.y)
        {
            int[] abilityValue = _Data.GetAbility(BaseData.eAbilityType.ATTACK);

            for (int index = 0; index < abilityValue.Length; ++index)
                AbilityManager.Play(abilityValue[index], this);

            GameObjectPool.instance.ReturnObject(_ResourcePath, this.gameObject);
        }

        base.OnUpdate();
    }

    #endregion Update Method

    #region Find Target

    public override bool FindTargetList(BaseAction rhs)
    {
        // Targets are chosen once in OnCreate; this override answers false for every candidate.
        return false;
    }

    #endregion Find Target

    #region Member Value

    private float m_fYLimit;
    private float m_fDistance;
    private Vector3 m_vTargetPosition = Vector3.zero;

    private float m_fSpeed = 100.0f;
    private float m_fHeight = 200;

    #endregion Member Value
}
