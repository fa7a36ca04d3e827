/*
 * Each frame, speed, rotation, pedal and steering values are read from an EnemyShip and clamped
 * into this component's fields. Each physics step then turns the forward and reverse pedals into
 * throttle and brake based on the vehicle's speed, and writes them with steering and handbrake to
 * a VehicleController.
 */
using UnityEngine;


namespace BRIDAVEX {
    public class VehicleAIController : MonoBehaviour {

        [HideInInspector] public VehicleController target;
        public EnemyShip InputData;

        public float steerInput;
        public float handbrakeInput;
        public float forwardInput;
        public float reverseInput;
       

        float throttleInput;
        float brakeInput;


        public float currentSpeed;
        public float currentRotation;
        public Vector3 desiredVelocity;



        private void OnEnable() {

            // Falls back to the VehicleController on the same GameObject; FixedUpdate skips every
            // step while target is still null.
            if (target == null)
                target = GetComponent<VehicleController>();
        }

        private void Update()
        {
            currentSpeed = InputData.CurrentSpeed;
            currentRotation = InputData.RotationSpeed;
            // The setters clamp steering to -1..1 and both pedals to 0..1 before FixedUpdate reads
            // them.
            SetThrottleInput(InputData.shipThrottleInput);
            SetBrakeInput(InputData.shipBrakeInput);
            SetSteeringInput(InputData.shipSteeringInput);
        }



        void FixedUpdate() {


            if (target == null)
                return;

            throttleInput = 0f;
            brakeInput = 0f;
            // Both thresholds are set to 0.1 on every step, so the 0.002 initial values below only
            // hold until the first step.
            minSpeed = 0.1f;
            minInput = 0.1f;

            if (target.speed > minSpeed) {
                throttleInput = forwardInput;
                brakeInput = reverseInput;
            }
            else {
                // When stopped or rolling backward, a reverse pedal of 0.5 becomes throttle -0.5,
                // which drives the vehicle backward.
                if (reverseInput > minInput) {
                    throttleInput = -reverseInput;
                    brakeInput = 0f;
                }
                else {
                    if (forwardInput > minInput) {
                        // Forward pedal while rolling backward faster than 0.1 is applied as brake
                        // rather than throttle.
                        if (target.speed < -minSpeed) {
                            throttleInput = 0f;
                            brakeInput = forwardInput;
                        }
                        else {
                            throttleInput = forwardInput;
                            brakeInput = 0f;
                        }
                    }
                    else {
                        throttleInput = 0f;
                        brakeInput = 0f;
                    }
                }
            }


            target.steerInput = steerInput;
            target.throttleInput = throttleInput;
            target.brakeInput = brakeInput;
            // handbrakeInput is passed through as set; Update never writes it.
            target.handbrakeInput = handbrakeInput;
        
        }



        float minSpeed = 0.002f;
        float minInput = 0.002f;


       
        // SET STEERING INPUT  FROM -1..+1
        public void SetSteeringInput(float _steerInput) {
            steerInput = Mathf.Clamp(_steerInput, -1f, 1f);
        }



        // SET THROTTLE INPUT  (0,+1)
        public void SetThrottleInput(float _throttleInput) {
            forwardInput = Mathf.Clamp01(_throttleInput);
        }



        // SET BRAKE INPUT  (0,+1)
        public void SetBrakeInput(float _reverseInput) {
            reverseInput = Mathf.Clamp01(_reverseInput);
        }
    }
}
