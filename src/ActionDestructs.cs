/// <summary>
/// Walking unit that returns itself to the object pool as soon as its attack ends.
/// </summary>
public class ActionDestructs : ActionUnits
{

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));
        base.OnCreate();
    }

    public override void OnAttackEnd()
    {
        GameObjectPool.instance.ReturnObject(_ResourcePath, this.gameObject);

        base.OnAttackEnd();
    }
}
