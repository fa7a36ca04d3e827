/*
 * Tracks what is inside a trigger collider and reports it through optional Action callbacks. Awake
 * makes the attached collider a trigger, adding a SphereCollider when none exists. Entry records
 * the collider's transform and its parent Health, exit removes the matching record, and Update
 * prunes records whose transform is gone or whose Health is dead. Whenever the list runs empty,
 * IsEmpty becomes true and the empty callback fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TriggerObject : MonoBehaviour
{
    public Action OnTriggerEnterEvent;
    public Action OnTriggerExitEvent;
    public Action OnTriggerEmptyEvent;
    public Action<Transform> OnTransformEnterEvent;
    public Action<Transform> OnTransformExitEvent;

    enum TriggerType
    {
        SphereCollider,
        BoxCollider,
        OtherCollider,
    }

    private Collider trigger;
    /// <summary>
    /// Stored so SetRadius can refuse colliders that are not spheres.
    /// </summary>
    private TriggerType triggerType;

    private class CollisionData
    {
        public readonly Transform Transform;
        public readonly Health Health;

        public CollisionData(Transform transform, Health health)
        {
            this.Transform = transform;
            this.Health = health;
        }
    }

    private List<CollisionData> collisions = new List<CollisionData>(0);
    public bool IsEmpty = true;

    void Awake()
    {
        trigger = GetComponent<Collider>();

        if (trigger != null)
        {
            if (trigger is BoxCollider)
            {
                triggerType = TriggerType.BoxCollider;
            }
            else if (trigger is SphereCollider)
            {
                triggerType = TriggerType.SphereCollider;
            }
            else
            {
                triggerType = TriggerType.OtherCollider;
            }
        }
        else
        {
            trigger = gameObject.AddComponent<SphereCollider>();
            triggerType = TriggerType.SphereCollider;
        }

        trigger.isTrigger = true;
    }

    public void SetLayer(int triggerLayer)
    {
        gameObject.layer = triggerLayer;
    }

    public void SetRadius(float radius)
    {
        if (triggerType != TriggerType.SphereCollider)
        {
            Debug.LogError("Attempting to modify radius of a collider that is not of type SphereCollider");
            return;
        }
        
        (trigger as SphereCollider).radius = radius;
    }

    void OnTriggerEnter(Collider col)
    {
        // Adds one record per entering collider, so an object with several colliders adds several
        // records.
        collisions.Add(new CollisionData(col.transform, col.gameObject.GetComponentInParent<Health>()));
        IsEmpty = false;
        if (OnTriggerEnterEvent != null)
            OnTriggerEnterEvent();
        // The transform callbacks receive the hierarchy root, not the collider's own transform.
        if (OnTransformEnterEvent != null)
            OnTransformEnterEvent(col.transform.root);
    }

    void OnTriggerExit(Collider col)
    {
        // Removes only the first record with this exact collider transform. The exit callbacks
        // fire even when no record matched.
        for (int i = 0; i < collisions.Count; i++)
        {
            if (col.transform == collisions[i].Transform.transform)
            {
                collisions.RemoveAt(i);
                break;
            }
        }
        if (OnTriggerExitEvent != null)
            OnTriggerExitEvent();

        if (OnTransformExitEvent != null)
            OnTransformExitEvent(col.transform.root);

        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
                OnTriggerEmptyEvent();
        }
    }

    void Update()
    {
        if (IsEmpty)
        {
            return;
        }

        // Iterates backward so that RemoveAt does not skip records. Pruned entries raise only the
        // plain exit callback, not the transform one.
        for (int i = collisions.Count - 1; i >= 0; i--)
        {
            if ((collisions[i].Transform == null) || (collisions[i].Health != null && !collisions[i].Health.IsAlive()))
            {
                collisions.RemoveAt(i);
                if (OnTriggerExitEvent != null)
                    OnTriggerExitEvent();
            }
        }

        if (collisions.Count == 0)
        {
            IsEmpty = true;
            if (OnTriggerEmptyEvent != null)
                OnTriggerEmptyEvent();
        }
    }
}
