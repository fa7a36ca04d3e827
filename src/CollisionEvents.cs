/*
 * Declares a UnityEvent that passes a Collider and a bool and can be set up in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class CollisionEvents : UnityEvent<Collider, bool>
{
}
