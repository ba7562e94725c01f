/// <summary>
/// Unit that runs State_Spell with its table attack delay from creation.
/// </summary>
public class ActionRepeatAttack : ActionUnits
{
    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Spell.New(_Data._DataTable.m_AttackDelay));

        base.OnCreate();
    }
}
