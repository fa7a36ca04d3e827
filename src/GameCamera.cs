/*
 * Drives a follow camera from input values delivered through EventManager. The handlers store
 * rounded X/Y inputs, and Update turns them into yaw and pitch steps shaped by YawCurve and scaled
 * by the sensitivity-adjusted speeds. Each frame the yaw and the clamped pitch are broadcast back
 * through EventManager. A target from OnTargetLocked makes DoLogic run DoLockLogic instead of the
 * base logic. Registering a player sets the followed transform and seeds yaw from its heading.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class GameCamera : RCCCamera
{
    // Custom Tilt Properties
    [Header("Custom Tilt Properties")]
    public AnimationCurve YawCurve;             // New curve for tilt movement

    float baseY = 0;
    float curX = 0;
    public float curY = 0;

    float offsetRange = 2.0f;
    float baseHeighOffset;
    float maxPitch;

    [Header("GameCamera")]
    public Slider sensitivitySlider;
    float HorizontalBaseSpeed;
    float VerticalBaseSpeed;

    ControlType rotateControlInput = ControlType.Touch;
    public float HoriontalSpeed = 5.0f;           // Horizontal rotation speed (yaw)
    public float VerticalSpeed = 1.0f;             // Vertical rotation speed (pitch)
    public float MaxYawAngle = 20.0f;              // Used to clamp Y angle in MOBA camera type (form down to up)
    public float MinYawAngle = -20.0f;              // Used to clamp Y angle in MOBA camera type (form down to up)
    
    [Header("Minimap")]
    public Transform MinimapCamera;
    Transform lockTarget;

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnYAccelerationSet += EventManager_OnYAccelerationSet;
        EventManager.OnXAccelerationChanged += EventManager_OnXAccelerationChanged;
        EventManager.OnYAccelerationChanged += EventManager_OnYAccelerationChanged;
        EventManager.OnRotateControlSetupChanged += SetControlType;
        EventManager.OnRegisterPlayer += RegisterPlayer;
        EventManager.OnTargetLocked += EventManager_OnTargetLocked;

        // Saving initial Ytilt
        baseY = -0.5f;
        baseHeighOffset = heightOffset;
        maxPitch = baseHeighOffset + (offsetRange * 2);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnYAccelerationSet -= EventManager_OnYAccelerationSet;
        EventManager.OnXAccelerationChanged -= EventManager_OnXAccelerationChanged;
        EventManager.OnYAccelerationChanged -= EventManager_OnYAccelerationChanged;
        EventManager.OnRotateControlSetupChanged -= SetControlType;
        EventManager.OnRegisterPlayer -= RegisterPlayer;
        EventManager.OnTargetLocked -= EventManager_OnTargetLocked;
    }

    protected override void Start()
    {
        base.Start();

        HorizontalBaseSpeed = HoriontalSpeed;
        VerticalBaseSpeed = VerticalSpeed;

        // GetFloat returns 0 for a missing key, so the first run stores 1 and leaves the speeds at
        // their base values without touching the slider.
        if (PlayerPrefs.GetFloat("Sensitivity") == 0)
        {
            PlayerPrefs.SetFloat("Sensitivity", 1);
        }
        else
        {
            sensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity");
            ChangeSensitivity(PlayerPrefs.GetFloat("Sensitivity"));
        }


        EventManager.GetCameraControl(SetControlType);
    }

    /// <summary>
    /// Only the root of the locked item is kept, so a second lock on any part of the same object
    /// keeps lastYaw. Unlocking copies the camera's current local Y angle into yaw, so the base
    /// logic resumes from where the camera points.
    /// </summary>
    private void EventManager_OnTargetLocked(Transform item)
    {
        if (item != null)
        {
            if (lockTarget != item.root)
            {
                lockTarget = item.root;
                lastYaw = yaw;
            }
        }
        else
        {
            lockTarget = null;

            Vector3 Angle = transform.localEulerAngles;
            yaw = Angle.y;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Rotating the camera
        // Yaw around Y

        float val = curX;
        // The curve is evaluated on the absolute input and the sign is reapplied, so it only needs
        // values for inputs of zero and above. For example, curX = -0.3 gives sign -1 and yawDelta
        // = -YawCurve(0.3) * HoriontalSpeed. Mathf.Sign(0) is 1.
        float sign = Mathf.Sign(val);
        float HorizontalRotationInput = YawCurve.Evaluate(val * sign);
        float currentYaw = HoriontalSpeed;
        float yawDelta = HorizontalRotationInput * sign * currentYaw;
        yaw += yawDelta;

        // Send camera rotation based y-axis
        EventManager.CameraYawChanged(transform.eulerAngles.y);

        // Pitch around X
        float val2 = 0f;
        float offset = 0f;
        float range = 0f;
        float VerticalRotationInput = 0f;
        float optionalSign = 0f;
        float optionalInput = 0f;


        switch (rotateControlInput)
        {
            case ControlType.Tilt:
                {
                    // Tilt maps curY to a value in -0.4 to 0.4 that is neutral at curY = -0.6. For
                    // example, curY = -0.5 gives val2 = 0.5 and 0.5 / 0.4 - 1 = 0.25. curY = 0
                    // gives 1.5, which is clamped to 0.4.
                    val2 = curY + 1;
                    offset = 0.4f;
                    range = 0.4f;

                    VerticalRotationInput = Mathf.Clamp((val2 / offset) - 1, -range, range);

                    optionalSign = Mathf.Sign(VerticalRotationInput);
                    optionalInput = YawCurve.Evaluate(VerticalRotationInput * optionalSign);
                }
                break;

            case ControlType.Touch:
                {
                    val2 = curY;
                    optionalSign = Mathf.Sign(val2);

                    // The negation reverses the touch direction: a positive curY lowers
                    // CurrentMovementRotation.x. Any other control type leaves optionalInput at 0,
                    // so pitch does not move.
                    optionalInput = -YawCurve.Evaluate(val2 * optionalSign);
                }
                break;


        }

        CurrentMovementRotation.x += optionalInput * optionalSign * VerticalSpeed;
        // Despite their names, MinYawAngle and MaxYawAngle bound the pitch value, which is -20 to
        // 20 by default.
        CurrentMovementRotation.x = Mathf.Clamp(CurrentMovementRotation.x, MinYawAngle, MaxYawAngle);

        // Send camera rotation based pitch angle
        EventManager.CameraPitchChanged(CurrentMovementRotation.x);


        // Sync Minimap 
        if (MinimapCamera != null)
            if (playerCar != null)
                MinimapCamera.position = new Vector3(playerCar.transform.position.x, MinimapCamera.position.y, playerCar.transform.position.z);
    }

    protected override void DoLogic()
    {
        // While a target is locked, DoLockLogic fully replaces the base follow logic.
        if (lockTarget)
        {
            DoLockLogic();
            return;
        }

        // Base logic
        base.DoLogic();
    }

    void SetControlType(int control)
    {
        rotateControlInput = (ControlType)control;
    }

    void EventManager_OnYAccelerationSet(float input)
    {
        // Rounds to one decimal, for example 0.46 becomes 0.5.
        baseY = Mathf.Round(input * 10) / 10;
    }

    void EventManager_OnXAccelerationChanged(float input)
    {
        // Rounds to two decimals, for example 0.237 becomes 0.24.
        curX = (Mathf.Round(input * 100) / 100);
    }

    void EventManager_OnYAccelerationChanged(float input)
    {
        curY = (Mathf.Round(input * 100) / 100);
    }

    void RegisterPlayer(Transform playerTransform)
    {
        playerCar = playerTransform;
        playerRigid = playerTransform.GetComponent<Rigidbody>();

        // Save initial yaw
        Vector3 CacheEulerAngle = playerCar.transform.eulerAngles;
        yaw = CacheEulerAngle.y;

        ForceSnap();
    }

    public void ChangeSensitivity(float value)
    {
        // Scales from the base speeds captured in Start, so repeated calls don't compound. A value
        // of 2 with the defaults gives 10 and 2. This relies on Start having stored the base
        // speeds.
        HoriontalSpeed = HorizontalBaseSpeed * value;
        VerticalSpeed = VerticalBaseSpeed * value;

        PlayerPrefs.SetFloat("Sensitivity", value);
    }
}
