/*
 * Turns steer, throttle and brake inputs into movement. Navigation eases currentSpeed and the turn
 * rate toward their targets and rotates the transform around the up axis. Navigation zeroes the
 * inputs at the end of each call, so they must be written again before every call. The empty
 * virtual lifecycle methods and OnSpeedChanged are left for subclasses to override.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{

    [Header("Ship Movement")]
    public float Speed;
    public float Acceleration;
    public float RotationSpeed;
    public Rigidbody Rigidbody { get; protected set; }
    public float ShipSize { get; protected set; }
    protected float steerInput;
    protected float throttleInput;
    protected float brakeInput;
    protected float currentSpeed;
    protected float currentRotation;
    protected float speedIncrease;

    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
    }


    protected virtual void OnEnable()
    {
        Rigidbody = GetComponent<Rigidbody>();
    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void Start()
    {


    }

    protected virtual void Update()
    {

    }

    protected virtual void FixedUpdate()
    {

    }

    /// <summary>
    /// The boost is added to Speed until ResetSpeed runs after time seconds; a second call
    /// overwrites the amount and schedules another reset, and the earlier reset still fires and
    /// zeroes it.
    /// </summary>
    protected void IncreaseSpeed(float amount, float time)
    {
        speedIncrease = amount;
        Invoke("ResetSpeed", time);
    }

    void ResetSpeed()
    {
        speedIncrease = 0;
    }

    protected virtual void Navigation()
    {
        var intendedSpeed = (Speed + speedIncrease) * (throttleInput - brakeInput);

        if (currentSpeed != intendedSpeed)
        {
            var acceleration = Acceleration;

            // With no brake input the acceleration becomes 0, so MoveTowards keeps the current
            // speed; the ship slows down only while braking.
            if (currentSpeed > intendedSpeed && brakeInput == 0)
            {
                acceleration = 0f;
            }

            currentSpeed = Mathf.MoveTowards(currentSpeed, intendedSpeed, Time.deltaTime * acceleration);
            OnSpeedChanged();
        }

        // The turn rate scales with speed: factor 0 gives inputFactor 0.4, half speed gives 0.9,
        // and 60% of Speed or more gives 1. Reversing flips the turn direction, and at rest the
        // sign is -1.
        float factor = currentSpeed / Speed;
        float inputFactor = Mathf.Clamp01(0.4f + Mathf.Abs(factor));
        float intendedRotation = RotationSpeed * steerInput * inputFactor * (factor != 0 ? Mathf.Sign(factor) : -1f);

        if (intendedRotation != currentRotation)
        {
            currentRotation = Mathf.MoveTowards(currentRotation, intendedRotation, Time.deltaTime * RotationSpeed);
        }

        Vector3 rotationVector = Vector3.up * Time.deltaTime * currentRotation;
        transform.Rotate(rotationVector);

        // The inputs apply to this step only; a caller that stops writing them gets no throttle,
        // no brake and no steering.
        steerInput = 0f;
        throttleInput = 0f;
        brakeInput = 0f;
    }

    protected virtual void OnSpeedChanged()
    {

    }

    public void SetShipSize(float size)
    {
        ShipSize = size;
        EventManager.RegisterShipSize(transform, ShipSize);
    }
}
