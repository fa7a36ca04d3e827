/*
 * Player-driven ship that takes throttle, brake and steering as incremental events, clamps them
 * into the inherited input fields, and registers itself as the player in Start. Each Update it
 * animates a child model, without touching the physics body. The model rolls toward the steer
 * direction and pitches and bobs back and forth at a rate scaled by speed.
 */
using UnityEngine;
using WelbeVel;

public class PlayerShip : CharacterShip
{

    #region Public Functions
    public override bool IsPlayerController
    {
        get { return true; }
    }
    #endregion

    #region Private Functions

    /// <summary>
    /// Sign of the current forward pitch swing; it flips each time the pitch reaches its target, so
    /// the model rocks back and forth.
    /// </summary>
    private float forwardBankDir = 1;

    [Header("Bank")]
    public GameObject ShipObject;
    public float MaxSideBank = 10;
    public float MaxForwardBank = 3;
    public AnimationCurve BankCurve;
    public float ForwardBankSpeed = 1;
    public float SideBankSpeed = 10;

    private float currentSideBank;
    private float currentForwardBank;
    private float currentBuoyancy;
    private BRIDAVEX.VehicleController edyController;

    protected override void OnEnable()
    {
        base.OnEnable();

        edyController = GetComponent<BRIDAVEX.VehicleController>();
        EventManager.OnBrakeInputChanged += EventManager_OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged += EventManager_OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged += EventManager_OnThrottleInputChanged;

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnBrakeInputChanged -= EventManager_OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged -= EventManager_OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged -= EventManager_OnThrottleInputChanged;
    }

    protected override void Update()
    {
        base.Update();
        // Banking only runs when a visual model is assigned.
        if (ShipObject != null) Bank();
    }

    protected override void Start()
    {
        base.Start();
        EventManager.RegisterPlayer(transform);
    }

    private void Bank()
    {
        // The roll target is 10 degrees against the steer input; for example, steer 0.5 gives -5.
        float targetSideBank = 10f * -steerInput;
        if (targetSideBank != currentSideBank)
        {
            // Rolling away from level uses SideBankSpeed, while returning toward level is five
            // times faster.
            float sideBankSpeed = Mathf.Abs(targetSideBank) > Mathf.Abs(currentSideBank) ? SideBankSpeed : SideBankSpeed * 5f;
            currentSideBank = Mathf.MoveTowards(currentSideBank, targetSideBank, Time.deltaTime * sideBankSpeed);
        }


        // Ranges from 0.3 when stopped to 1.3 at or above Speed, so the rocking continues even at
        // rest.
        float normalizedSpeed = 0.3f + Mathf.Clamp01(Mathf.Abs(currentSpeed) / Speed);
        float forwardBankSpeed = ForwardBankSpeed * normalizedSpeed;
        // With MaxForwardBank 3 at full speed, the pitch target is ±3.9 degrees.
        float targetForwardBank = MaxForwardBank * forwardBankDir * normalizedSpeed;

        if (targetForwardBank != currentForwardBank)
        {
            currentForwardBank = Mathf.MoveTowards(currentForwardBank, targetForwardBank, Time.deltaTime * normalizedSpeed * forwardBankSpeed);
        }
        else
        {
            // Reaching the target flips the direction for the following frames, which produces the
            // oscillation.
            forwardBankDir *= -1;
        }

        // The vertical bob follows the same direction, with an amplitude of 0.5 × normalizedSpeed.
        float targetBuoyancy = 0.5f * forwardBankDir * normalizedSpeed;
        if (targetBuoyancy != currentBuoyancy)
        {
            currentBuoyancy = Mathf.MoveTowards(currentBuoyancy, targetBuoyancy, Time.deltaTime * forwardBankSpeed * normalizedSpeed * 0.5f);
        }

        // The curve is sampled with how far the pitch has travelled toward its target, from 0 to
        // 1, and the result scales both pitch and bob.
        float currentbRatio = BankCurve.Evaluate(Mathf.Abs(currentForwardBank / targetForwardBank));
        ShipObject.transform.localEulerAngles = new Vector3(currentbRatio * currentForwardBank, ShipObject.transform.localEulerAngles.y, currentSideBank);
        ShipObject.transform.localPosition = new Vector3(ShipObject.transform.localPosition.x, currentbRatio * currentBuoyancy, ShipObject.transform.localPosition.z);
    }

    private void EventManager_OnThrottleInputChanged(float input)
    {
        // Inputs arrive as deltas and accumulate; for example, throttle 0.8 plus 0.5 clamps to 1.
        throttleInput = Mathf.Clamp01(throttleInput + input);
    }

    private void EventManager_OnBrakeInputChanged(float input)
    {
        brakeInput = Mathf.Clamp01(brakeInput + input);
    }

    private void EventManager_OnSteeringInputChanged(float input)
    {
        // Steering is kept in the range -1 to 1, so roll targets stay within 10 degrees either
        // way.
        steerInput = Mathf.Clamp(steerInput + input, -1, 1);
    }

    #endregion

}
