/// <summary>
/// Unit that starts in State_Idle_Battle instead of moving.
/// </summary>
public class ActionIdle : ActionUnits
{

    #region Initialize

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Idle_Battle.New());

        base.OnCreate();
    }

    #endregion Initialize
}
