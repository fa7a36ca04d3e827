/*
 * Launches an aircraft at a target when an airstrike special is used. Enabling subscribes to the
 * target, player and special-use events, and disabling unsubscribes. A special-use event with
 * amount 1 picks a target, falling back to a nearby living enemy, then checks that the target is
 * alive and the cooldown has passed. If so, it spawns the aircraft prefab relative to the main
 * camera and hands it the target through its behavior tree; if not, the charge is refunded.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;

public class AirstrikeSpawner : MonoBehaviour 
{
    float fireCooldown = 3f;
    float primaryFireCooldown = 1f;
    public GameObject AircraftPrefab;
    Transform currentTarget;
    float previousFireTime;
    bool primaryFireAirstrike = false;
    public GameObject[] enableOnPrimaryFire;

    protected Transform player;

    void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        EventManager.OnTargetChanged += EventManager_OnTargetChanged;
        EventManager.OnRegisterPlayer += RegisterPlayer;
        // Starting the clock here makes the first strike after enabling wait a full cooldown.
        previousFireTime = Time.time;
    }

    protected virtual void RegisterPlayer(Transform trans)
    {
        player = trans;
    }

    void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
        EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
        EventManager.OnRegisterPlayer -= RegisterPlayer;
        primaryFireAirstrike = false;
    }

    void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        if (type == SpecialType.Airstrike && amount == 1)
        {
            FireAirstrike();
        }
    }

    void EventManager_OnTargetChanged(Transform target)
    {
        currentTarget = target;
    }

    void FireAirstrike()
    {
        if (currentTarget == null)
        {
            currentTarget = FindClosedTarget(player);
        }
        // With previous fire at 10s, a 3s cooldown and now 12s, 13 > 12 blocks the strike. Outside
        // primary-fire mode, any block adds the spent charge back.
        if (currentTarget == null || TargetDead(currentTarget) || previousFireTime + (primaryFireAirstrike ? primaryFireCooldown : fireCooldown) > Time.time)
        {
            if (primaryFireAirstrike == false)
            {
                Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike]++;
            }
            return;
        }

        if (currentTarget != null)
        {
            previousFireTime = Time.time;
            Transform cam = Camera.main.transform;
            // This puts the spawn point 10 units behind the camera with a random sideways shift of
            // up to 200 units. The next line lifts it 20 above the camera and keeps only the
            // camera's yaw, so the aircraft flies level along the view.
            Vector3 position = cam.position + -10 * cam.forward + UnityEngine.Random.Range(-200f, 200f) * cam.right;
            Vector3 eulerAngles = cam.eulerAngles;
            var inst = Instantiate(AircraftPrefab, new Vector3(position.x, cam.position.y + 20, position.z), Quaternion.Euler(0, eulerAngles.y, 0));
            inst.GetComponent<BehaviorTree>().GetVariable("Target").SetValue(currentTarget);
        }
    }

    public static bool TargetDead(Transform trans)
    {
        // A null transform, or one with no Health on itself or a parent, counts as dead.
        if (trans != null)
        {
            var health = trans.GetComponent<Health>();
            if (health == null)
            {
                health = trans.GetComponentInParent<Health>();
            }
            if (health != null)
            {
                return !health.IsAlive();
            }
        }

        return true;
    }

    public static Transform FindClosedTarget(Transform player, float radius = 50)
    {
        Transform target = null;
        // `player` must be non-null here.
        var colls = Physics.OverlapSphere(player.position, radius);
        float minDot = float.MaxValue;
        foreach (var c in colls)
        {
            var health = c.GetComponentInParent<Health>();
            if (health == null || !health.IsAlive() || health is PlayerHealth)
                continue;

            // The smallest dot wins, so the target is the one farthest ahead along the camera's
            // forward. With forward (0,0,1) and the player at the origin, a collider at z=30 gives
            // -30 and beats one at z=5, which gives -5.
            float dot = Vector3.Dot(player.position - c.transform.position, Camera.main.transform.rotation * Vector3.forward);
            if (dot < minDot)
            {
                minDot = dot;
                target = health.transform;
            }
        }
        return target;
    }
}
