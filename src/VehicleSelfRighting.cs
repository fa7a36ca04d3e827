/*
 * Flips a stuck vehicle back onto its wheels. A coroutine checks about once a second whether no
 * wheel of the VehicleController is grounded and the body is nearly still, then confirms this a
 * second later. It then lifts the vehicle, turns it upright and zeroes its velocity. The check
 * restarts itself after each pass, and a death reported by Health stops every coroutine on this
 * component.
 */
using System.Collections;
using UnityEngine;

public class VehicleSelfRighting : MonoBehaviour
{
    private const float UPDATE_FREQUENCY = 1f;

    private Rigidbody vehicleRigidbody;
    private BRIDAVEX.VehicleController vehicleController;
    protected Health health;

    private void Start()
    {
        this.vehicleRigidbody = GetComponent<Rigidbody>();
        this.vehicleController = GetComponent<BRIDAVEX.VehicleController>();
        this.health = GetComponent<Health>();

        if (this.health != null)
            this.health.OnDeath += this.StopAllCoroutines;

        StartCoroutine(this.SelfRightingCheck());
    }

    private IEnumerator SelfRightingCheck()
    {
        if (this.health != null && !this.health.IsAlive())
            yield return null;

        yield return new WaitForSeconds(UPDATE_FREQUENCY);

        bool grounded = false;
        // Any single grounded wheel counts as grounded.
        for (int i = 0; i < vehicleController.wheelData.Length; i++)
        {
            if (vehicleController.wheelData[i].grounded)
            {
                grounded = true;
            }
        }
        if (!grounded)
        {
            // A sqrMagnitude below 0.1 means a speed under about 0.32 units per second.
            if (vehicleRigidbody.velocity.sqrMagnitude < 0.1f)
            {
                // A second look one second later keeps a vehicle that is only briefly airborne or
                // tilted from being flipped.
                yield return new WaitForSeconds(UPDATE_FREQUENCY);

                for (int i = 0; i < vehicleController.wheelData.Length; i++)
                {
                    if (vehicleController.wheelData[i].grounded)
                    {
                        grounded = true;
                    }
                }

                if (!grounded)
                {
                    if (vehicleRigidbody.velocity.sqrMagnitude < 0.1f)
                    {
                        StartCoroutine(SetVehicleUpright());
                    }
                }
            }
        }

        // Starting a fresh run of this coroutine repeats the check until StopAllCoroutines is
        // called on death.
        StartCoroutine(SelfRightingCheck());
    }

    private IEnumerator SetVehicleUpright()
    {
        if (this.health != null && !this.health.IsAlive())
            yield return null;


        transform.position += Vector3.up * 0.5f;
        // Keeps only the yaw, adds 180 degrees to it and zeroes pitch and roll, so the vehicle
        // ends up level.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 180, 0);
        vehicleRigidbody.velocity = Vector3.zero;

        // HACK: Turn the rigidbody to kinematic for a single moment to lift it off the ground.
        vehicleRigidbody.isKinematic = true;
        yield return null;
        vehicleRigidbody.isKinematic = false;
    }
}
