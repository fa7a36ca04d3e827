/*
 * Mission objective built from a list of condition data. Begin turns each entry into a concrete
 * condition chosen by its ConditionType, then marks the objective active.
 */
using System.Collections.Generic;

[System.Serializable]
public class GlobalMissionObjective : MissionObjective {
    /// <summary>
    /// Only stores the list reference. No condition objects exist until Begin runs.
    /// </summary>
    public GlobalMissionObjective(List<ObjectiveConditionData> _globalConditions) {
        ObjectiveConditionData = _globalConditions;
    }

    /// <summary>
    /// The array is sized to the data count, so objectiveConditions[i] always matches
    /// ObjectiveConditionData[i]. A type not handled by the switch leaves a null slot. Each case
    /// passes only the fields its condition uses; for example, TimeLimit reads TimeLimit and
    /// SuccessOnZero. Calling Begin again replaces every condition with new instances, and this
    /// method only constructs them without calling their Begin.
    /// </summary>
    public void Begin() {
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];
        for (int i = 0; i < ObjectiveConditionData.Count; i++) {
            switch (ObjectiveConditionData[i].ConditionType) {
                case ConditionType.DestroyTargets:
                    //Destroy targets condition.
                    objectiveConditions[i] = new DestroyTargetsCondition(ObjectiveConditionData[i].Destructibles,
                                                                         ObjectiveConditionData[i].RequiredTargets,
                                                                         ObjectiveConditionData[i].UseSeperateRequiredTargets,
                                                                         ObjectiveConditionData[i].GroupRequiredTargets);
                    break;
                case ConditionType.ReachDestination:
                    //Reach destination condition.
                    objectiveConditions[i] = new ReachDestinationCondition(ObjectiveConditionData[i].Destination);
                    break;
                case ConditionType.ProtectTargets:
                    //Protect targets condition.
                    objectiveConditions[i] = new ProtectTargetsCondition(ObjectiveConditionData[i].Destructibles,
                                                                         ObjectiveConditionData[i].RequiredTargets);
                    break;
                case ConditionType.TimeLimit:
                    //Time limit condition.
                    objectiveConditions[i] = new TimeLimitCondition(ObjectiveConditionData[i].TimeLimit,
                                                                    ObjectiveConditionData[i].SuccessOnZero);
                    break;
                case ConditionType.EnableGameObjects:
                    //Enable game objects condition.
                    objectiveConditions[i] = new EnableGameObjectsCondition(ObjectiveConditionData[i].EnableGameObjects,
                                                                            ObjectiveConditionData[i].ObjectiveDescriptionKey);
                    break;
            }

        }

        // Set only after every condition has been created.
        active = true;
    }
}
