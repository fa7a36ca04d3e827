/*
 * Drives a weapon mount either from player input or, when not Controllable, from a trigger sphere
 * that reports nearby targets. OnEnable and Start share the subscription work: the first enable
 * hooks only aim and pickup events, Start adds the input events, and later enables re-add them
 * once started is set. FireCommand either aims at a tracked target, leading it on Veteran
 * difficulty, or casts a ray from the camera through the last aim position. Spawned shells are
 * placed on the PlayerFire layer, which decides what they can hit.
 */
using UnityEngine;
using WelbeVel.Utility;

public class PlayerFireable : Fireable
{
    /// <summary>
    /// Screen-space targeting position supplied through the callback registered in Start.
    /// </summary>
    private Vector2 screenPos = Vector2.zero;
    /// <summary>
    /// Current target, set by target-change events for players or by the detection sphere for AI;
    /// when it is null, FireCommand raycasts instead.
    /// </summary>
    private Transform curTarget;
    private DifficultyType difficulty;
    /// <summary>
    /// Latest screen-space aim point, used to build the camera ray when there is no target.
    /// </summary>
    private Vector2 AimPos;
    /// <summary>
    /// Set at the end of Start so OnEnable can tell whether Start has already made the input
    /// subscriptions; the first enable runs before Start, so without this flag the input handlers
    /// would be added twice.
    /// </summary>
    private bool started;

    private void OnEnable()
    {
        EventManager.OnAimPositionChanged += EventManager_OnAimChanged;
        EventManager.OnPickup += EventManager_OnPickup;

        // Start makes the first input subscriptions; later enables restore them.
        if (started && Controllable)
        {
            EventManager.OnTargetChanged += EventManager_OnTargetChanged;
            EventManager.OnFireInput += FireCommand;
            EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        }
    }

    protected override void Start()
    {
        base.Start();

        EventManager.RequestTargettingPosition(SetTargettingPosition);

        if (Controllable)
        {
            EventManager.OnTargetChanged += EventManager_OnTargetChanged;
            EventManager.OnFireInput += FireCommand;
            EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        }
        else
        {
            //Enemy has no input if not enabled that detects players to fire upon
            GameObject detect = new GameObject()
            {
                transform = { parent = this.transform, localEulerAngles = Vector3.zero, localPosition = Vector3.zero },
                layer = LayerMask.NameToLayer("EnemyDetection"),
                name = "EnemyDetection" + this.SlotType
            };
            // A 250-unit trigger sphere on its own layer lets EnemyDetection decide what is in
            // range, and its event feeds AutomaticFireOnTarget.
            var collider = detect.AddComponent<SphereCollider>();
            collider.radius = 250;
            collider.isTrigger = true;

            detect.AddComponent<EnemyDetection>().FireOnEnemy.AddListener(AutomaticFireOnTarget);

        }

        // Difficulty is read once here, so a change after Start does not affect lead aiming.
        difficulty = (DifficultyType)LoadInScenes.Instance.Difficulty;
        started = true;
    }

    private void OnDisable()
    {
        // This uses the same Controllable check as Start and OnEnable, which keeps the subscribe
        // and unsubscribe sets matched.
        if (Controllable)
        {
            EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            EventManager.OnFireInput -= FireCommand;
            EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
        }

        EventManager.OnAimPositionChanged -= EventManager_OnAimChanged;
        EventManager.OnPickup -= EventManager_OnPickup;
    }

    private void EventManager_OnAimChanged(Vector2 pos)
    {
        AimPos = pos;
    }

    private void EventManager_OnPickup(PickupType pickup, float value)
    {
        if (pickup == PickupType.DamageIncrease)
        {
            // The bonus passed on is a fraction of the current damage; for example, damage 20 with
            // a pickup value of 0.5 gives 10.
            IncreaseDamage(damage * value, 10);
        }
    }

    private void SetTargettingPosition(Vector2 pos)
    {
        screenPos = pos;
    }

    private void EventManager_OnTargetChanged(Transform item)
    {
        curTarget = item;
    }

    private void EventManager_OnCameraYawChanged(float angle)
    {
        // Every gun is turned to the same yaw, so players swing all guns with the camera, and AI
        // reuses this path from FixedUpdate.
        for (int i = 0; i < Guns.Count; i++)
        {
            var gun = Guns[i];
           gun.Rotate(angle);
        }
    }

    private void FixedUpdate()
    {
        //rotate gun towards target
        if(!Controllable && curTarget != null)
        {
            // Only the yaw of the direction to the target is used, so guns turn horizontally; a
            // target due east of the mount gives 90 degrees.
            float angle = Quaternion.LookRotation(curTarget.position - transform.position).eulerAngles.y;
            EventManager_OnCameraYawChanged(angle);
        }
    }

    private void AutomaticFireOnTarget(Transform target)
    { 
        // A null target clears curTarget without firing, which also stops FixedUpdate from turning
        // the guns.
        curTarget = target;
        if(target != null)
        {
            FireCommand();            
        }
    }

    private void FireCommand()
    {
            if (curTarget != null)
            {
                Vector3 pos = curTarget.position;
                // Lead aim only on Veteran; other difficulties fire at the target's current
                // position.
                if(difficulty == DifficultyType.Veteran)
                {
                    pos = GetProjectedPosition();
                }

                // GetProjectedPosition returns Vector3.zero when the target has no EnemyTankAI, so
                // that value counts as no prediction and the live position is used.
                pos = pos != Vector3.zero ? pos : curTarget.position;
                // The aim point is raised 1.5 units above the target's pivot, and distance is
                // passed as 0 for tracked targets.
                FireOnTarget(pos + Vector3.up * 1.5f, 0, curTarget);
            }
            else
            {
                // Without a target, a ray from the main camera through the aim point picks a hit
                // point among FireLayer colliders.
                Ray ray = Camera.main.ScreenPointToRay(AimPos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, FireLayer))
                {
                    Debug.DrawLine(ray.origin, hit.point, Color.cyan);
                    // The parent of the hit collider's transform is passed on as the target.
                    FireOnTarget(hit.point, hit.distance, hit.collider.transform.parent);
                }
                else
                {
                    // On a miss, the shot goes to a point 1000 units along the ray direction,
                    // measured from this mount rather than from the camera.
                    OnFireCommand(transform.position + (ray.direction * 1000), null, true);
                    Debug.DrawLine(ray.origin, ray.direction * 1000, Color.yellow);
                }
            }
    }

    private void FireOnTarget(Vector3 position, float distance, Transform target)
    {
        OnFireCommand(position, target, true);
    }


    private Vector3 GetProjectedPosition()
    {
            // Lead is only computed for targets that carry EnemyTankAI, whose vehicle speed is
            // read.
            EnemyTankAI test = curTarget.GetComponent<EnemyTankAI>();
            if(test == null)
            {
                return Vector3.zero;
            }

            Vector3 direction = curTarget.transform.forward;
            float currentSpeed = test.VehicleController.speed;
            float distance = Vector3.Distance(curTarget.transform.position, transform.position);
            float speed = 150;

            // Worked example: a target 300 units away with the assumed shell speed of 150 gives 2
            // seconds, and at vehicle speed 10 the aim moves 10 × 2 × 1.5 = 30 units along the
            // target's forward.
            float timeToHit = distance / speed;
            Vector3 projPos = curTarget.transform.position + (currentSpeed * timeToHit * 1.5f * direction);

            return projPos;
    }
    
    public override void Attack(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        base.Attack(targetPosition, target, noSpread);
    }

    protected override void OnGunFired()
    {
        base.OnGunFired();
        if (Controllable)
        {
            // Only player-controlled mounts broadcast their fire rate; AI shots do not raise this
            // event.
            EventManager.GunsFired(fireRate);
        }
    }

    protected override GameObject SpawnProjectile()
    {
        GameObject fireMe = EventManager.RequestSpawnProjectile(shell);
        // The shell and its children go on the PlayerFire layer, which decides what the projectile
        // collides with and what its splash mask covers.
        SetLayer(fireMe);
        return fireMe;
    }

    protected override void SetLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"));
    }
}
