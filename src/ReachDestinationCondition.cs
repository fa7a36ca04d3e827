/*
 * Objective that succeeds when something enters a spherical trigger at the destination. Begin adds
 * a trigger component of radius 25 on the player trigger layer and registers the destination with
 * the event manager. Reaching it unhooks the handler, fires both success events and unregisters
 * the destination. Stop does the same cleanup without success.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReachDestinationCondition : ObjectiveCondition
{

    public Transform targetDestination;
    TriggerObject triggerObject;

    private float triggerRadius = 25f;

    public ReachDestinationCondition(Transform _targetDestination)
    {
        targetDestination = _targetDestination;
    }

    public override void Begin()
    {
        triggerObject = targetDestination.gameObject.AddComponent<TriggerObject>();
        triggerObject.SetLayer(LayerMask.NameToLayer("PlayerTriggers"));
        triggerObject.SetRadius(triggerRadius);
        triggerObject.OnTriggerEnterEvent += DestinationReached;

        EventManager.RegisterDestination(this.targetDestination);

        base.Begin();
    }

    public override void Stop()
    {
        triggerObject.OnTriggerEnterEvent -= DestinationReached;

        EventManager.UnregisterDestination(this.targetDestination);

        base.Stop();
    }

    void DestinationReached()
    {
        triggerObject.OnTriggerEnterEvent -= DestinationReached;

        GlobalConditionSuccess?.Invoke();
        ConditionSuccess?.Invoke();
        EventManager.UnregisterDestination(this.targetDestination);
    }

    public override List<string> GetPrefixes()
    {
        return new List<string>
        {
            I2.Loc.ScriptLocalization.Get("Objectives/Reach Destination Objective")
        };
    }

    public override List<string> GetSuffix()
    {
        // Reaching a place has no count, so the suffix is a single empty string.
        return new List<string>()
        {
            ""
        };
    }
}
