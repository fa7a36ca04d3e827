/*
 * Rotates the steering wheel mesh about its local z axis each frame to match the vehicle's current
 * front-wheel steer angle.
 */
using UnityEngine;

namespace BRIDAVEX
{
    [RequireComponent(typeof(VehicleController))]
    public class VehicleVisuals : MonoBehaviour
    {
        [Header("Steering wheel")]
        public Transform steeringWheel;
        public float degreesOfRotation = 420f;

        VehicleController m_vehicle;

        void OnEnable()
        {
            m_vehicle = GetComponent<VehicleController>();
        }

        void Update()
        {
            if (steeringWheel != null)
            {
                Vector3 steerAngle = steeringWheel.localEulerAngles;
                // Full lock spans half of degreesOfRotation in each direction: with 420 and
                // steerAngle equal to maxSteerAngle, z is -210.
                steerAngle.z = -0.5f * degreesOfRotation * m_vehicle.steerAngle / m_vehicle.maxSteerAngle;
                steeringWheel.localEulerAngles = steerAngle;
            }
        }
    }
}
