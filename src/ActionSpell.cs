/// <summary>
/// Spell action that runs State_Spell with the table attack delay and returns to the pool at once
/// when its lifetime is zero.
/// </summary>
public class ActionSpell : BaseAction
{
    #region Initialize

    protected override void OnAwake()
    {
    }

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Spell.New(_Data._DataTable.m_AttackDelay));

        if (0 == _Data._LifeTime)
            GameObjectPool.instance.ReturnObject(_ResourcePath, this.gameObject);
    }

    #endregion Initialize
}
