/*
 * Serializable UnityEvent carrying the store initialization failure reason as text.
 */
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.IAP
{
    [System.Serializable]
    public class OnInitializeFailEvent : UnityEvent<string>
    {

    }
}
