/*
 * Tracks a set of protected targets drawn from one or more destructible groups. It reports failure
 * once too few survive, or success once enough reach a destination. The constructor flattens every
 * group's items into one target array and starts the alive count from items already destroyed.
 * Begin then subscribes to kill events and fails at once if the count is already short. Kill
 * events lower the count only while the condition is active, and convoy groups report arrivals
 * through TargetsReachedDestination. GetPrefixes and GetSuffix build the objective text from the
 * first group and the current counts.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ProtectTargetsCondition : ObjectiveCondition
{
    protected Transform[] targets;
    public readonly uint requiredAliveTargets;

    public uint aliveTargets { get; protected set; }

    public readonly MissionDestructibles[] destructibles;

    private uint destinationReachedTargets;

    public uint DestinationReachedTargets => destinationReachedTargets;

    private int groupAmount;
    public ProtectTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets)
    {
        requiredAliveTargets = _requiredTargets;

        List<Transform> targetTransforms = new List<Transform>();
        // Items already destroyed before construction are subtracted, so the alive count starts
        // from the present state; e.g. 5 items with 2 destroyed gives 3.
        uint destroyed = 0;
        for(int i = 0; i < _destructibles.Length; i++)
        {
            destroyed += _destructibles[i].DestroyedItems;
            for(int c = 0; c < _destructibles[i].DestructibleItems.Length; c++)
            {
                targetTransforms.Add(_destructibles[i].DestructibleItems[c]);
            }

            // Only convoy groups are hooked for arrivals; other groups just add their targets.
            if(_destructibles[i] is ConvoyObjective)
                (_destructibles[i] as ConvoyObjective).TargetsReachedDestinationChanged += TargetsReachedDestination;
        }
        
        targets = targetTransforms.ToArray();
        this.aliveTargets = (uint)targets.Length - destroyed;
        this.destructibles = _destructibles;

        // The objective counts as one condition per group, which is what GetConditionAmount
        // returns.
        groupAmount = _destructibles.Length;
    }

    public override void Begin()
    {
        EventManager.OnAllyKilled += OnTargetKilled;
        EventManager.OnEnemyKilled += OnTargetKilled;

        base.Begin();

        // Checked after base.Begin so that a condition that starts short fails straight away; e.g.
        // 1 alive with 2 required fails at once.
        if (aliveTargets < requiredAliveTargets)
            TargetsDestroyed();
    }

    public override void Stop()
    {
        EventManager.OnAllyKilled -= OnTargetKilled;
        EventManager.OnEnemyKilled -= OnTargetKilled;
        base.Stop();
    }

    private void TargetsReachedDestination(Transform target)
    {
        if(targets.FirstOrDefault(x => x == target) != null) //Check to see if one of our target has reached its destination.
        {
            destinationReachedTargets++;

            // Arrivals are counted even while inactive, but success fires only when active.
            if (_active && destinationReachedTargets >= requiredAliveTargets) //Have enough targets reached its destination?
            {
                GlobalConditionSuccess?.Invoke();
                ConditionSuccess?.Invoke();
            }
        }
    }

    private void OnTargetKilled(Transform targetTransform)
    {
        if (!_active)
            return;

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] != null && targets[i].transform == targetTransform)
            {
                aliveTargets--;
                ConditionChanged();

                // Failure fires as soon as survivors drop below the requirement; e.g. with 3 alive
                // and 2 required, the second kill leaves 1 and fails.
                if (aliveTargets < requiredAliveTargets)
                    TargetsDestroyed();
            }
        }
    }

    private void TargetsDestroyed()
    {
        EventManager.OnAllyKilled -= OnTargetKilled;
        GlobalConditionFail?.Invoke();
        ConditionFail?.Invoke();
    }

    public override int GetConditionAmount()
    {
        return groupAmount;
    }

    public override List<string> GetPrefixes()
    {
        List<string> prefixes = new List<string>();

        string description = string.Empty;
        // Text precedence is the localised ID, then the raw Description, then a generic localised
        // fallback; the first two get a trailing space.
        if (!string.IsNullOrEmpty(destructibles[0].LocalisedID))
            description = I2.Loc.ScriptLocalization.Get(destructibles[0].LocalisedID) + " ";

        if (!string.IsNullOrEmpty(destructibles[0].Description) && string.IsNullOrEmpty(description))
            description = destructibles[0].Description + " ";

        if (string.IsNullOrEmpty(description))
            description = I2.Loc.ScriptLocalization.Get("Objectives/Protect Targets Objective");

        prefixes.Add(description);

        return prefixes;
    }

    public override List<string> GetSuffix()
    {
        List<string> suffixes = new List<string>();

        string color = aliveTargets < requiredAliveTargets ? "<color=orange>" : "<color=green>";
        // Shows survivors capped at the requirement, in orange once below it; e.g. 5 alive of 3
        // required shows 3/3 in green.
        suffixes.Add(color + Mathf.Min(aliveTargets, requiredAliveTargets) + "/" + requiredAliveTargets + "</color>");

        return suffixes;
    }
}
