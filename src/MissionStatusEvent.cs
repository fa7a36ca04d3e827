/*
 * Invokes the inspector-assigned OnStart event whenever MissionEvents.OnMissionBegin fires,
 * listening only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionStatusEvent : MonoBehaviour
{
    public UnityEvent OnStart;

    private void Begin()
    {
        if (OnStart != null)
            OnStart.Invoke();
    }

    private void OnEnable()
    {
        MissionEvents.OnMissionBegin += Begin;
    }

    private void OnDisable()
    {
        MissionEvents.OnMissionBegin -= Begin;
    }
}
