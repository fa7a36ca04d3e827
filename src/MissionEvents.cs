/// <summary>
/// Static hub for mission events: each static method raises its event only if it has subscribers,
/// so raising one with no listeners does nothing instead of throwing. Mission raises the begin,
/// objective-complete, complete and fail events through it and listens to the external fail and
/// complete events. Other components subscribe to the outcome events. Subscriptions live in static
/// events and stay until removed, so subscribers detach their handlers in OnDisable.
/// </summary>
public class MissionEvents
{
    /// <summary>
    /// Set by SkipMission and never cleared in this class, so OnMissionComplete listeners can check
    /// it to tell a skip from a real completion.
    /// </summary>
    public static bool Skipped;

    public delegate void Event();

    public delegate void GenericDelegate<T>(T item);
    public delegate void GenericDoubleDelegate<T, Y>(T item1, Y item2);
    public delegate T ReturnDelegate<T>(T item);

    public static event Event OnMissionComplete;
    public static event Event OnSpecialMissionComplete;
    public static event Event OnObjectiveComplete;
    public static event Event OnMissionFail;
    public static event Event OnMissionBegin;

    public static event Event OnNewObjectiveBegin;

    public static event Event OnExternalFailMission;
    public static event Event OnExternalCompleteMission;

    public static event Event OnSkipMission;

    public static event GenericDelegate<Mission.MissionData> OnRegisterMissionData;
    public static event GenericDelegate<SpecialMission.MissionData> OnRegisterSpecialMissionData;

    public static event Event OnAbort;

    public static event Event OnClearEnableGameObjectsCondition; 

    public static void AbortMission()
    {
        if (OnAbort != null)
        {
            OnAbort();
        }
    }

    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    public static void SpecialMissionComplete()
    {
        if(OnSpecialMissionComplete != null)
        {
            OnSpecialMissionComplete();
        }
    }

    public static void ObjectiveComplete()
    {
        if (OnObjectiveComplete != null)
        {
            OnObjectiveComplete();
        }
    }

    public static void MissionFail()
    {
        if (OnMissionFail != null)
        {
            OnMissionFail();
        }
    }

    public static void MissionBegin()
    {
        if (OnMissionBegin != null)
        {
            OnMissionBegin();
        }
    }

    public static void NewObjectiveBegin()
    {
        if (OnNewObjectiveBegin != null)
        {
            OnNewObjectiveBegin();
        }
    }

    public static void ExternalFailMission()
    {
        if (OnExternalFailMission != null)
        {
            OnExternalFailMission();
        }
    }

    public static void ExternalCompleteMission()
    {
        if (OnExternalCompleteMission != null)
        {
            OnExternalCompleteMission();
        }
    }

    /// <summary>
    /// A skip is reported as an ordinary OnMissionComplete, not through OnSkipMission, and Skipped
    /// is set only when OnMissionComplete has a subscriber.
    /// </summary>
    public static void SkipMission()
    {
        if (OnMissionComplete != null)
        {
            UnityEngine.Debug.LogWarning("Skipped is true");
            Skipped = true;
            OnMissionComplete();
        }
    }

    public static void RegisterMissionData(Mission.MissionData missionData)
    {
        if (OnRegisterMissionData != null)
        {
            OnRegisterMissionData(missionData);
        }
    }

    public static void RegisterSpecialMissionData(SpecialMission.MissionData missionData)
    {
        if (OnRegisterSpecialMissionData != null)
        {
            OnRegisterSpecialMissionData(missionData);
        }
    }

    public static void ClearEnableGameObjectsCondition()
    {
        if (OnClearEnableGameObjectsCondition != null)
        {
            OnClearEnableGameObjectsCondition();
        }
    }
}
