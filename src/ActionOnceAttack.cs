/// <summary>
/// Idle unit that returns to the pool when its attack ends, without running the base end-of-attack
/// handling.
/// </summary>
public class ActionOnceAttack : ActionUnits
{
    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Idle_Battle.New());

        base.OnCreate();
    }

    public override void OnAttackEnd()
    {
        GameObjectPool.instance.ReturnObject(_ResourcePath, this.gameObject);
    }
}
