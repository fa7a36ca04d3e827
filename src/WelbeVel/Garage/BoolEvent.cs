/*
 * Serializable UnityEvent with one bool argument, assignable in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace WelbeVel.Garage
{
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }
 }
