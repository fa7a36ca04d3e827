/*
 * Turns steering, brake and throttle values raised through EventManager into drive commands for a
 * VehicleController. The handlers subscribed in OnEnable and removed in OnDisable only store the
 * latest values. Each FixedUpdate decides, from the vehicle's current speed, whether the brake
 * value acts as braking or as reverse throttle, then writes the results onto the controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRIDAVEX
{
    public class VehicleTouchInput : MonoBehaviour
    {
        [HideInInspector]
        public VehicleController target;

        float steerInput;
        float handbrakeInput;
        float forwardInput;
        float reverseInput;
        float throttleInput;
        float brakeInput;

        float minSpeed;
        float minInput;
        
        void OnEnable()
        {
            if (target == null) { target = GetComponent<VehicleController>(); }

            EventManager.OnBrakeInputChanged += EventManager_OnBrakeInputChanged;
            EventManager.OnSteeringInputChanged += EventManager_OnSteeringInputChanged;
            EventManager.OnThrottleInputChanged += EventManager_OnThrottleInputChanged;

        }

        void OnDisable()
        {
            EventManager.OnBrakeInputChanged -= EventManager_OnBrakeInputChanged;
            EventManager.OnSteeringInputChanged -= EventManager_OnSteeringInputChanged;
            EventManager.OnThrottleInputChanged -= EventManager_OnThrottleInputChanged;

        }

        private void EventManager_OnSteeringInputChanged(float item)
        {
            steerInput = item;
        }

        private void EventManager_OnBrakeInputChanged(float item)
        {
            // The brake event feeds reverseInput, which FixedUpdate uses as braking while moving
            // forward and as reverse throttle when nearly stopped.
            reverseInput = item;
        }

        private void EventManager_OnThrottleInputChanged(float item)
        {
           forwardInput = item;
        }
        
        void FixedUpdate()
        {
            
            if (target == null) return;

            throttleInput = 0;
            brakeInput = 0;
            minSpeed = 0.1f;
            minInput = 0.1f;


            // Above 0.1 forward speed the pedals map directly: at speed 5 with reverse 0.4, brake
            // is 0.4.
            if (target.speed > minSpeed)
            {
                throttleInput = forwardInput;
                brakeInput = reverseInput;

            }
            else if (reverseInput > minInput)
            {
                throttleInput = -reverseInput;
                brakeInput = 0;
            }
            else if (forwardInput > minInput)
            {
                // Pressing forward while rolling backward faster than 0.1 brakes instead: at speed
                // -2 with forward 0.5, brake is 0.5.
                if (target.speed < -minSpeed)
                {
                    throttleInput = 0;
                    brakeInput = forwardInput;

                }
                else
                {
                    throttleInput = forwardInput;
                    brakeInput = 0;
                }
            }


            // Steering alone below speed 3, negative speeds included, forces full throttle, so the
            // vehicle moves while turning.
            if(steerInput != 0 && brakeInput == 0 && throttleInput == 0 && target.speed < 3)
            {
                throttleInput = 1;
            }

            target.steerInput = steerInput;
            target.throttleInput = throttleInput;
            target.brakeInput = brakeInput;
            target.handbrakeInput = handbrakeInput;
        }
    }
}
