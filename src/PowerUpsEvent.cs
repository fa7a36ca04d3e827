/*
 * Forwards the event bus's special-ability click and use events to inspector UnityEvents, passing
 * only the special's type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PowerUpsEvent : MonoBehaviour
{
    [Serializable]
    public class SpecialUnityEvent : UnityEvent<SpecialType>
    {
    }

    public SpecialUnityEvent OnUse;
    public SpecialUnityEvent OnClick;

    private void OnEnable()
    {
        EventManager.OnSpecialClick += OnSpecialClicked;
        EventManager.OnSpecialUsed += OnSpecialUsed;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialClick -= OnSpecialClicked;
        EventManager.OnSpecialUsed -= OnSpecialUsed;
    }

    private void OnSpecialUsed(SpecialType item, int amount)
    {
        // A use or click with an amount of zero or less is not forwarded; for example, clicking a
        // special whose amount is 0 leaves OnClick silent.
        if (amount > 0)
        {
            if (OnUse != null)
                OnUse.Invoke(item);
        }
    }

    private void OnSpecialClicked(SpecialType item, int amount)
    {
        if (amount > 0)
        {
            if (OnClick != null)
                OnClick.Invoke(item);
        }
    }
}
