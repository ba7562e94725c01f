/// <summary>
/// Action that snaps to its owner's position if it has an owner, runs State_Spell with the table
/// attack delay, and returns to the pool at once when its lifetime is zero.
/// </summary>
public class ActionPAttack : BaseAction
{
    #region Initialize

    protected override void OnAwake()
    {
    }

    protected override void OnCreate()
    {
        if (_Owner)
            _Pos = _Owner._Pos;

        _StateMachine.ChangeState(State_Spell.New(_Data._DataTable.m_AttackDelay));

        if (0 == _Data._LifeTime)
            GameObjectPool.instance.ReturnObject(_ResourcePath, this.gameObject);
    }

    #endregion Initialize
}
