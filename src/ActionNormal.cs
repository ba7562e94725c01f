/// <summary>
/// Plain unit that enters State_Move on creation and keeps all other ActionUnits behavior.
/// </summary>
public class ActionNormal : ActionUnits
{

    #region Initialize

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));

        base.OnCreate();
    }

    #endregion Initialize
}
