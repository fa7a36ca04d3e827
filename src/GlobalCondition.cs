/*
 * Wraps another ObjectiveCondition and routes its GlobalConditionSuccess and GlobalConditionFail
 * events into this condition's ConditionSuccess and ConditionFail between Begin and Stop.
 */
#region


#endregion

public class GlobalCondition : ObjectiveCondition {
    private readonly ObjectiveCondition globalCondition;

    public GlobalCondition(ObjectiveCondition _globalCondition) {
        globalCondition = _globalCondition;
    }

    /// <summary>
    /// Each Begin needs a matching Stop. Otherwise the handlers are added again and fire twice.
    /// </summary>
    public override void Begin() {
        globalCondition.GlobalConditionSuccess += ConditionSuccess;
        globalCondition.GlobalConditionFail += ConditionFail;
        base.Begin();
    }

    /// <summary>
    /// Handlers are removed before base.Stop runs.
    /// </summary>
    public override void Stop() {
        globalCondition.GlobalConditionSuccess -= ConditionSuccess;
        globalCondition.GlobalConditionFail -= ConditionFail;
        base.Stop();
    }
}
