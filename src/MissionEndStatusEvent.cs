using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Forwards mission end events to inspector UnityEvents; both normal and special mission completion
/// count as victory.
/// </summary>
public class MissionEndStatusEvent : MonoBehaviour
{
    public UnityEvent OnVictory;
    public UnityEvent OnDefeat;
    public UnityEvent OnAbort;

    void OnEnable()
    {
        MissionEvents.OnMissionComplete += Victory;
        MissionEvents.OnSpecialMissionComplete += Victory;
        MissionEvents.OnMissionFail += Fail;
        MissionEvents.OnAbort += Abort;
    }

    void Abort()
    {
        //if there are any events attached to this event then invoke them
        if (OnAbort != null)
        {
            OnAbort.Invoke();
        }
    }

    void Fail()
    {
        //if there are any events attached to this event then invoke them
        if (OnDefeat != null)
        {
            OnDefeat.Invoke();
        }
    }

    void Victory()
    {
        //if there are any events attached to this event then invoke them
        if (OnVictory != null)
        {
            OnVictory.Invoke();
        }
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= Victory;
        MissionEvents.OnSpecialMissionComplete -= Victory;
        MissionEvents.OnMissionFail -= Fail;
        MissionEvents.OnAbort -= Abort;
    }
}
