// Stand-in for the vehicle physics package's missing core, BRIDAVEX.VehicleController, beside the package's other files: drives its Rigidbody from throttle, brake and steering inputs.
using System;
using UnityEngine;

namespace BRIDAVEX
{
    /// <summary>
    /// Awake fetches the Rigidbody once and every FixedUpdate uses it, so the attribute keeps one
    /// present on the object.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class VehicleController : MonoBehaviour
    {
        public class WheelData
        {
            public bool grounded;
        }

        const float DriveAcceleration = 6f, RollingDeceleration = 1f, Wheelbase = 3f, Gravity = 9.81f;

        public Wheel[] wheels = new Wheel[0];
        public WheelData[] wheelData = new WheelData[0];
        public float maxSpeedForward = 27.78f, maxSpeedReverse = 12f, maxSteerAngle = 35f, maxBrakeForce = 3000f;
        public float tireFriction = 1f, steeringLimitRatio = 1f, antiRoll = 0.2f;
        public float steerInput, throttleInput, brakeInput, handbrakeInput;
        Rigidbody rb;

        public float speed => Vector3.Dot(rb.velocity, transform.forward);
        public float steerAngle { get; private set; }

        void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            // Rebuilt with fresh entries whenever wheels changes length, so each wheel has exactly
            // one entry.
            if (wheelData.Length != wheels.Length)
            {
                wheelData = new WheelData[wheels.Length];
                for (int i = 0; i < wheelData.Length; i++) wheelData[i] = new WheelData();
            }
            // Whole-body test: upright within 60 degrees of world up counts as grounded, and every
            // wheel gets the same flag; when tipped over, no velocity or rotation change is
            // applied.
            bool grounded = Vector3.Dot(transform.up, Vector3.up) > 0.5f;
            foreach (WheelData w in wheelData) w.grounded = grounded;
            if (!grounded) return;

            float dt = Time.fixedDeltaTime, s = speed;
            Vector3 v = rb.velocity, forward = transform.forward, right = transform.right;
            float grip = tireFriction * Gravity;

            float limit = maxSteerAngle;
            // Caps steering by speed: at 10 units per second, atan(1 * 9.81 * 3 / 100) is about
            // 16.4 degrees, under the 35 degree maximum; the 0.1 check avoids dividing by nearly
            // zero.
            if (Math.Abs(s) > 0.1f)
                limit = Math.Min(limit, Mathf.Atan(steeringLimitRatio * grip * Wheelbase / (s * s)) * Mathf.Rad2Deg);
            steerAngle = Mathf.Clamp(steerInput, -1, 1) * limit;

            float throttle = Mathf.Clamp(throttleInput, -1, 1), newS = s;
            if (throttle > 0 && s < maxSpeedForward) newS = Math.Min(s + throttle * DriveAcceleration * dt, maxSpeedForward);
            else if (throttle < 0 && s > -maxSpeedReverse) newS = Math.Max(s + throttle * DriveAcceleration * dt, -maxSpeedReverse);
            // Deceleration from the stronger of brake and handbrake, divided by mass, plus rolling
            // drag when there is no throttle; a force of 3000 on mass 1500 gives 2 per second
            // squared.
            float brake = Math.Max(brakeInput, handbrakeInput) * maxBrakeForce / rb.mass + (throttle == 0 ? RollingDeceleration : 0);
            // Braking pulls speed toward zero but never past it.
            newS = newS > 0 ? Math.Max(newS - brake * dt, 0) : Math.Min(newS + brake * dt, 0);

            float side = Vector3.Dot(v, right);
            // Sideways slip is bled off by grip each second, stopping at zero.
            float newSide = side > 0 ? Math.Max(side - grip * dt, 0) : Math.Min(side + grip * dt, 0);
            rb.velocity = v + forward * (newS - s) + right * (newSide - side);

            // Yaw in degrees for this step, from a bicycle model: speed times tan(steer angle)
            // over wheelbase.
            float yaw = newS * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / Wheelbase * Mathf.Rad2Deg * dt;
            rb.MoveRotation(Quaternion.AngleAxis(yaw, transform.up) * rb.rotation);
        }
    }
}
