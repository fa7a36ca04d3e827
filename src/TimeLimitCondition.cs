/*
 * An objective condition that counts down from a fixed limit. Begin resets the clock, each
 * UpdateCondition subtracts the frame time, and at zero the condition reports success or failure
 * depending on successOnZero. It also supplies a localized prefix and a color-coded mm:ss suffix
 * for display.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Collections.Generic;

public class TimeLimitCondition : ObjectiveCondition
{
    protected readonly float timeLimit;
    protected readonly bool successOnZero;
    protected float remainingTime;
    public float RemainingTime { get { return remainingTime; } }

    public TimeLimitCondition(float _timeLimit, bool _successOnZero)
        : base()
    {
        timeLimit = _timeLimit;
        successOnZero = _successOnZero;
    }

    public override void Begin()
    {
        remainingTime = timeLimit;
        base.Begin();
    }

    public override void Stop()
    {
        base.Stop();
    }

    public override void UpdateCondition()
    {
        base.UpdateCondition();

        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            // Global callbacks fire before the instance callbacks. After they fire, the remaining
            // time is clamped to 0.
            if (successOnZero && GlobalConditionSuccess != null)
                GlobalConditionSuccess();
            else if (GlobalConditionFail != null)
                GlobalConditionFail();

            if (successOnZero && ConditionSuccess != null)
                ConditionSuccess();
            else if (ConditionFail != null)
                ConditionFail();

            remainingTime = 0;
        }

        ConditionChanged();
    }

    public override List<string> GetPrefixes()
    {
        List<string> prefixes = new List<string>();

        prefixes.Add(ScriptLocalization.Get("Objectives/Time Limit Objective"));

        return prefixes;
    }

    public override List<string> GetSuffix()
    {
        List<string> suffixes = new List<string>();

        // Truncates to whole seconds and formats minutes and seconds. For example, 75.6 s shows as
        // 01:15 in orange, and the text turns red below 15 seconds.
        DateTime time = new DateTime().AddSeconds((long)RemainingTime);
        string formatted = RemainingTime >= 15f ? " <color=orange>" + string.Format("{0:D2}:{1:D2}", time.Minute, time.Second) + "</color>" : " <color=red>" + string.Format("{0:D2}:{1:D2}", time.Minute, time.Second) + "</color>";

        suffixes.Add(formatted);

        return suffixes;
    }
}
