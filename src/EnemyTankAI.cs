/*
 * Drives a vehicle controller from a NavMeshAgent: every frame the agent's desired velocity
 * becomes steering, brake and throttle values, which are stored and pushed to the controller.
 * Front and back collision-event components switch the tank into a reversing mode. A front hit
 * starts it, and it ends a delay after the front contact clears, or at once on a back hit.
 * Collision listeners are added on enable and removed on disable, where the controller is also
 * left with zero throttle and full brake.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using System;
using DG.Tweening;

public class EnemyTankAI : Enemy {
    [Header("Input debug")]
    public bool showDebug;
    /// <summary>
    /// The drive-back logic sets both flags as well as the inspector, so inspector values are
    /// overwritten whenever a collision starts or ends reversing.
    /// </summary>
    public bool ReverseThrottle;
    public bool ReverseSteering;

    [Space]
    [Header("Sharp Turn Brake")]
    public bool CanBrakeSharpTurns = true;
    /// <summary>
    /// Speed limit, compared with VehicleController.speed, above which throttle drops to zero while
    /// the desired direction lies behind the tank.
    /// </summary>
    public float SharpTurnBrake = 15f;

    [Header("Collision")]
    public LayerMask Layer;
    public BoxCollisionEvents FrontCollision;
    public BoxCollisionEvents BackCollision;
    [Header("Drive backwards if stuck")]
    public bool DriveBackwardsIfStuck = true;
    public float DriveBackwardsTime = 1f;
    protected Tween _drivingBackDelay;

    [Space]
    public NavMeshAgent Navigator;

    public BRIDAVEX.VehicleController VehicleController;
    public bool Drivebackwards { get; protected set; }

    private void Awake() {
        if(VehicleController == null) {
            VehicleController = GetComponent<BRIDAVEX.VehicleController>();
        }

        if(Navigator == null) {
            Navigator = GetComponent<NavMeshAgent>();
        }
    }

    protected override void OnEnable() {
        base.OnEnable();

        //Collision detection
        FrontCollision.OnCollision.AddListener(OnCollisionFront);
        BackCollision.OnCollision.AddListener(OnCollisionBack);
    }

    protected override void OnDisable() {
        base.OnDisable();

        //Collision detection
        FrontCollision.OnCollision.RemoveListener(OnCollisionFront);
        BackCollision.OnCollision.RemoveListener(OnCollisionBack);
        // Leaves the controller braking with no throttle so a disabled tank does not keep its last
        // input.
        ResetTank();
    }

    private void OnDestroy() {
        // Unity reports an error when Stop is called on an agent that is not placed on a NavMesh,
        // hence the guard.
        if(Navigator.isOnNavMesh) {
            Navigator.Stop();
        }
    }

    protected override void Update()
    {
        base.Update();
        Navigation();

        //keeps the navmeshagent at the local position
        Navigator.transform.localPosition = Vector3.zero;
    }

    protected override void Navigation() {
        //Get the distance between the agent and it's destination
        if(showDebug) {
            Debug.DrawRay(new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), Vector3.Normalize(Navigator.desiredVelocity) * 2f);
        }
        // This is computed from the desired velocity, not from a path length, so it falls under
        // 0.2 when the agent wants to slow or stop.
        float remainingDistance = Math3D.DistanceXZ(Navigator.desiredVelocity);

        //Navigating waypoints
        steerInput = Vector3.Dot(Vector3.Normalize(Navigator.desiredVelocity), transform.rotation * (-Vector3.left));
        steerInput *= ReverseSteering == false ? 1 : -1;

        VehicleController.steerInput = steerInput;

        //Slow down the tank when it stops during pathfinding
        brakeInput = remainingDistance < 0.2f ? 1 : 0;

        VehicleController.brakeInput = brakeInput;

        //Throttle and brake setup
        var alignRadsToForward = Vector3.Dot(Vector3.Normalize(Navigator.desiredVelocity), transform.rotation * Vector3.forward);
        float currentThrottle = remainingDistance < 0.2f ? 0 : 1;

        //Braking sharp turns
        if(alignRadsToForward < 0 && CanBrakeSharpTurns) {
            // Example: a direction 120° off (dot -0.5) at low speed gives Lerp(1, 0.5, 0.5) =
            // 0.75, and straight behind gives 0.5; this replaces the value from the distance
            // check.
            currentThrottle = VehicleController.speed > SharpTurnBrake ? 0 : Mathf.Lerp(1f, 0.5f, Mathf.Abs(alignRadsToForward));
        }

        throttleInput = currentThrottle;
        throttleInput *= ReverseThrottle == false ? 1 : -1;
        VehicleController.throttleInput = throttleInput;
    }

    protected void OnCollisionFront(Collider collision, bool OnCollision) {
        // The mask test is true only when the collider's layer bit is not already in Layer,
        // meaning the layer is not ignored; trigger colliders are skipped as well.
        if(DriveBackwardsIfStuck && Layer != (Layer | (1 << collision.gameObject.layer)) && collision.isTrigger == false) {
            if(OnCollision) {
                StartDrivingBack();
            } else {
                // Reversing ends DriveBackwardsTime seconds after the front contact clears, unless
                // a back hit ends it sooner.
                _drivingBackDelay = DOVirtual.DelayedCall(DriveBackwardsTime, ResetDrivingBack);
            }
        }
    }

    protected void OnCollisionBack(Collider collision, bool OnCollision) {
        // A back hit ends reversing at once; this check has no isTrigger test, so trigger
        // colliders count here.
        if(DriveBackwardsIfStuck && Layer != (Layer | (1 << collision.gameObject.layer)) && OnCollision == true) {
            ResetDrivingBack();
        }
    }

    protected void StartDrivingBack() {
        ReverseThrottle = true;
        ReverseSteering = true;
        Drivebackwards = true;
    }

    protected void ResetDrivingBack() {
        ReverseThrottle = false;
        ReverseSteering = false;
        Drivebackwards = false;

        //Kill any potential wait timer
        if(_drivingBackDelay != null)
            _drivingBackDelay.Kill();
    }

    public void SetNavAgentPriority(int prio) {
        // Unity treats 0 as the most important avoidance priority and 99 as the least.
        Navigator.avoidancePriority = prio;
    }

    public void ResetTank() {
        VehicleController.throttleInput = 0;
        VehicleController.brakeInput = 1;
    }
}
