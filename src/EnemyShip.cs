/*
 * Drives a ship from a NavMeshAgent's desired velocity, with FixedUpdate emptied so the base
 * physics step does not run. Each frame it eases currentSpeed and currentRotation toward the
 * forward and sideways parts of that velocity in the ship's local space. It also derives steering,
 * throttle and brake inputs from that velocity. The agent's transform is reset to its parent's
 * origin after each navigation step.
 */
using WelbeVel;
using UnityEngine;
using DG.Tweening;
using WelbeVel.Utility;
using UnityEngine.AI;

public class EnemyShip : CharacterShip {

    public NavMeshAgent Navigator;
    public float shipSteeringInput;
	public float shipThrottleInput;
	public float shipBrakeInput;

    protected override void Start()
    {
        base.Start();
        Navigator.speed = Speed;
    }

    protected override void Update()
    {
        base.Update();
        Navigation();
        Navigator.transform.localPosition = Vector3.zero;
        Debug.Log(Navigator.velocity);
    }

    protected override void FixedUpdate()
    {
    }

	protected override void Navigation()
	{
        var localVelo = transform.InverseTransformDirection(Navigator.desiredVelocity);
        var newSpeed = localVelo.z;
        if (newSpeed != currentSpeed) {
            // The lerp factor is deltaTime times Acceleration, so a higher Acceleration closes the
            // gap faster.
            currentSpeed = Mathf.Lerp(currentSpeed, newSpeed, Time.deltaTime * Acceleration);
        }

        shipThrottleInput = 0f;
        shipBrakeInput = 0f;
        var localDesied = transform.InverseTransformDirection(Navigator.desiredVelocity);
        // A sideways desired speed of 5 gives steering 0.5; 10 or more saturates at 1.
        shipSteeringInput = Mathf.Clamp(localDesied.x / 10f, -1f, 1f);
        if (localVelo.z > 0f) {
            var x = Mathf.Abs(transform.InverseTransformDirection(Navigator.desiredVelocity).z);
            var y = transform.InverseTransformDirection(Navigator.desiredVelocity);
            // Throttle is forward minus sideways desired speed, clamped to 0..1: forward 3 and
            // sideways 2.5 gives 0.5.
            shipThrottleInput = Mathf.Clamp(x - Mathf.Abs(y.x), 0f, 1f);
        } else {
            var x = Mathf.Abs(transform.InverseTransformDirection(Navigator.desiredVelocity).z);
            var y = transform.InverseTransformDirection(Navigator.desiredVelocity);
            // The same formula feeds the brake when the desired velocity has no forward part or
            // points backward.
            shipBrakeInput = Mathf.Clamp(x - Mathf.Abs(y.x), 0f, 1f);
        }

        if (localVelo.x != currentRotation) {
            currentRotation = Mathf.Lerp(currentRotation, localVelo.x, Time.deltaTime * RotationSpeed);
        }
	}
    
}
