/*
 * Holds one mission objective as a list of condition data, builds live condition objects from it
 * in Begin, and reports the outcome through ObjectiveSuccess or ObjectiveFail. Begin must run
 * before the other methods, since it creates the condition array they read; UpdateObjective then
 * ticks those conditions. The first condition to succeed or fail ends the objective: every
 * condition is unsubscribed and stopped before the matching action is raised. SubscribeToGlobal
 * entries wrap a shared condition from the GlobalMissionObjective passed to Begin, starting that
 * condition when it is not yet active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// Hook it onto mission mananger. List of Conditions can be found in mission condition data go there to add extra condition if required.
/// </summary>
[Serializable]
public class MissionObjective
{
    public string ObjectiveDescription;
    [SerializeField]
    public List<ObjectiveConditionData> ObjectiveConditionData;

    /// <summary>
    /// One slot per entry in ObjectiveConditionData; a condition type that Begin does not handle
    /// leaves its slot null, and the loops below skip null slots.
    /// </summary>
    public ObjectiveCondition[] objectiveConditions { get; protected set; }

    public Action ObjectiveSuccess;
    public Action ObjectiveFail;

    /// <summary>
    /// Set by Begin once at least one condition is created; UpdateObjective does nothing until
    /// then.
    /// </summary>
    protected bool active = false;

    /// <summary>
    /// Counts the complete conditions of this objective.
    /// </summary>
    public int ObjectiveConditionCompleteCount()
    {
        // Counts only condition slots that are set and complete.
        int Count = 0;
        foreach (ObjectiveCondition Condition in objectiveConditions)
        {
            if (Condition != null && Condition.Complete)
            {
                Count++;
            }
        }
        return Count;
    }

    /// <summary>
    /// Starts the mission objectives, Instantiate the required condition classes
    /// </summary>
    public void Begin(ref GlobalMissionObjective globalObjective)
    {
        // Sized to the data list so that indices match ObjectiveConditionData in the handlers
        // below.
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];

        // Difficulty scales only the DestroyTargets count, by 1 + 0.25 per level: difficulty 2
        // turns 10 targets into 15, and because the cast truncates, difficulty 1 turns 10 into 12.
        float difficultyExtraTargets = 1;

        if (Singleton<LoadInScenes>.Instance != null && LoadInScenes.Instance.Difficulty > 0)
        {
            difficultyExtraTargets += 0.25f * LoadInScenes.Instance.Difficulty;
        }

        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            bool isAlreadyComplete = false;

            switch (ObjectiveConditionData[i].ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[i] = new DestroyTargetsCondition(ObjectiveConditionData[i].Destructibles, (uint)(ObjectiveConditionData[i].RequiredTargets * difficultyExtraTargets), ObjectiveConditionData[i].UseSeperateRequiredTargets,ObjectiveConditionData[i].GroupRequiredTargets);
                    break;

                case ConditionType.ReachDestination:
                    objectiveConditions[i] = new ReachDestinationCondition(ObjectiveConditionData[i].Destination);
                    break;

                case ConditionType.ProtectTargets:
                    objectiveConditions[i] = new ProtectTargetsCondition(ObjectiveConditionData[i].Destructibles, ObjectiveConditionData[i].RequiredTargets);
                    break;

                case ConditionType.TimeLimit:
                    objectiveConditions[i] = new TimeLimitCondition(ObjectiveConditionData[i].TimeLimit, ObjectiveConditionData[i].SuccessOnZero);
                    break;
                case ConditionType.EnableGameObjects:
                    objectiveConditions[i] = new EnableGameObjectsCondition(ObjectiveConditionData[i].EnableGameObjects, ObjectiveConditionData[i].ObjectiveDescriptionKey);
                    break;
                case ConditionType.SubscribeToGlobal:
                    {
                        // A negative index means no global condition was chosen and throws.
                        // Complete is read before the shared condition is started, and it is
                        // started only if not already active, so objectives sharing it do not
                        // restart it.
                        int Index = ObjectiveConditionData[i].GlobalIndex;
                        if (Index >= 0)
                        {
                            isAlreadyComplete = globalObjective.objectiveConditions[Index].Complete;

                            if(!globalObjective.objectiveConditions[Index].Active)
                            {
                                globalObjective.objectiveConditions[Index].Begin();
                            }

                            objectiveConditions[i] = new GlobalCondition(globalObjective.objectiveConditions[Index]);
                        }  else
                        {
                            throw new Exception("No Global Objective Condition selected!");
                        }
                    }
                    break;
            }

            if (objectiveConditions[i] != null)
            {
                // Handlers are attached before Begin, so events raised from Begin are caught.
                objectiveConditions[i].ConditionSuccess += OnConditionSuccess;
                objectiveConditions[i].ConditionFail += OnConditionFail;

                objectiveConditions[i].Begin();

                active = true;

                // An already-complete global condition succeeds at once, which stops every
                // condition and raises ObjectiveSuccess; the loop then breaks, so later entries
                // are never created.
                if(isAlreadyComplete)
                {
                    objectiveConditions[i].ConditionSuccess();
                    break;
                }
            }
        }
        // Raised even when the objective already finished during Begin.
        MissionEvents.NewObjectiveBegin();
    }

    /// <summary>
    /// Update the objective - called from MissionManager update.
    /// </summary>
    public void UpdateObjective()
    {
        if (!active)
        {
            return;
        }

        for(int i = 0; i < objectiveConditions.Length; i++)
        {
            if(objectiveConditions[i] != null)
            {
                objectiveConditions[i].UpdateCondition();
            }
        }
    }

    /// <summary>
    /// Called when a condition is succesful.
    /// </summary>
    protected void OnConditionSuccess()
    {
        // One condition succeeding ends the whole objective; handlers are removed as each
        // condition is stopped, so stopped conditions no longer reach this objective.
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess();
        }
    }

    /// <summary>
    /// Called when a condition fails.
    /// </summary>
    protected void OnConditionFail()
    {
        // Mirrors OnConditionSuccess: the first failure stops all conditions before ObjectiveFail
        // is raised.
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveFail != null)
        {
            ObjectiveFail();
        }
    }
}
