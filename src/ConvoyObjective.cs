/*
 * Extends MissionDestructibles with a destination trigger. On enable it finds a TriggerObject on
 * itself or a child and reports each transform that enters it through
 * TargetsReachedDestinationChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
public class ConvoyObjective : MissionDestructibles
{
    TriggerObject waypoint;
    public System.Action<Transform> TargetsReachedDestinationChanged;
    List<Transform> completedTargets = new List<Transform>();
    protected override void OnEnable()
    {
        base.OnEnable();
        waypoint = GetComponentInChildren<TriggerObject>();
        if (waypoint != null)
        {
            waypoint.OnTransformEnterEvent += TriggerEnterEvent;
        }
    }
    void TriggerEnterEvent(Transform item)
    {
        // completedTargets records each first arrival, so a transform that enters again raises no
        // second event.
        if (!completedTargets.Contains(item))
        {
            completedTargets.Add(item);
            if (TargetsReachedDestinationChanged != null)
            {
                TargetsReachedDestinationChanged(item);
            }
        }
    }
}
