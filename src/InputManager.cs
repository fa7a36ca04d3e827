/*
 * Collects on-screen button states, plus keyboard axes in the editor, and sends throttle, brake
 * and steering through EventManager every frame. In tilt mode it also sends the accelerometer X
 * and Y. EventManager supplies the movement layout, which picks one of ThrottleControls to show,
 * and the camera control type, which shows or hides TouchControlsScreen. Both arrive on request
 * and through change events. Disabling sends zero for all three driving inputs.
 */
using UnityEngine;
using UnityEngine.UI;

/* Class to handle input communications based on mobile
 * Touch inputs
 * Accelerometer inputs
 * */

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Set by SetControlType from an int; Tilt enables accelerometer output in Update and hides the
	/// touch controls.
	/// </summary>
	private ControlType rotateControlInput = ControlType.Touch;

	public float TiltSpeedX = 1;
	public float TiltSpeedY = 1;

	public GameObject TouchControlsScreen;
	public GameObject[] SteeringControls;
	public GameObject[] ThrottleControls;

	private float rightInput;
	private float leftInput;

	private float steerInput;

	protected bool _PressedThrottle;
	protected bool _PressedBrake;
    protected bool _PressedRight;
    protected bool _PressedLeft;

    protected void Awake()
    {
        EventManager.OnMovementSetupChanged += OnMovementSetupChanged;
		EventManager.GetMovementControl(OnMovementSetupChanged);
    }

	protected void OnMovementSetupChanged(int index)
	{
		if (ThrottleControls != null)
        {
            // An out-of-range index still selects one set, e.g. index 5 with three controls shows
            // the last one.
            index = Mathf.Clamp(index, 0, ThrottleControls.Length - 1);

            for(int i = 0; i < ThrottleControls.Length; i++)
            {
                // Switching off first means the selected object goes inactive and active again, so
                // its OnDisable and OnEnable run even if it was already shown.
                ThrottleControls[i].SetActive(false);
                ThrottleControls[i].SetActive(index == i);
            }
		}
	}

    protected void OnDestroy()
    {
        EventManager.OnMovementSetupChanged -= OnMovementSetupChanged;
    }

    private void OnEnable ()
	{
		EventManager.GetMovementControl(OnMovementSetupChanged);

        EventManager.OnRotateControlSetupChanged += SetControlType;
    }

	private void OnDisable()
	{
        EventManager.OnRotateControlSetupChanged -= SetControlType;
        // Zeroing stops listeners from keeping the last held value once Update no longer runs.
        EventManager.UpdateThrottleInput(0);
        EventManager.UpdateBrakeInput(0);
		EventManager.UpdateSteeringInput(0);
	}

	private void Start()
	{
		EventManager.GetCameraControl(SetControlType);
	}

	private void Update()
	{
        if (rotateControlInput == ControlType.Tilt)
        {
            var tilt = Vector3.zero;
            var accel = Input.acceleration;
            tilt.x = accel.x;
            tilt.y = Input.acceleration.y;
            // Caps the tilt vector at length 1, e.g. (0.9, 0.9) has sqrMagnitude 1.62 and becomes
            // about (0.707, 0.707).
            if (tilt.sqrMagnitude > 1)
            {
                tilt.Normalize();
            }
            EventManager.UpdateXAcceleration(tilt.x * TiltSpeedX);
            EventManager.UpdateYAcceleration(tilt.y * TiltSpeedY);
        }

		var throttle = 0f;
		var brake = 0f;
		var steer = 0f;

		if (_PressedThrottle)
		{
			throttle = 1;
		}
		else if (Application.isEditor)
		{
			// Editor only: the positive half of Vertical is throttle, used when the throttle
			// button is not held.
			throttle = Mathf.Clamp(Input.GetAxis("Vertical"), 0, 1);
		}

		if (_PressedBrake)
		{
			brake = 1;
		}
		else if (Application.isEditor)
		{
			// The negative half becomes a positive brake, e.g. Vertical -0.6 gives brake 0.6 and
			// throttle 0.
			brake = Mathf.Clamp(Input.GetAxis("Vertical"), -1, 0) * -1;
		}

		if (_PressedRight || _PressedLeft)
		{
			// Holding both buttons cancels to 0.
			steer += (_PressedRight ? 1 : 0) + (_PressedLeft ? -1 : 0);
		}
		else if (Application.isEditor)
		{
			steer = Input.GetAxis("Horizontal");
		}
        

        EventManager.UpdateThrottleInput(throttle);
        EventManager.UpdateBrakeInput(brake);
        EventManager.UpdateSteeringInput(steer);
	}

	private void SetControlType(int control)
	{
		rotateControlInput = (ControlType)control;

		switch (rotateControlInput)
		{
			case ControlType.Tilt:
				TouchControlsScreen.SetActive(false);
				break;

			case ControlType.Touch:
				TouchControlsScreen.SetActive(true);
				break;
			default:
				break;
		}
	}

	public void OnSteeringInputChanged(float input)
	{
		EventManager.UpdateSteeringInput(input);
	}

	public void PressFire()
	{
		EventManager.FireInput();
	}

	public void ToggleThrottle(bool state)
	{
		_PressedThrottle = state;
	}

	public void ToggleBrake(bool state)
	{
		_PressedBrake = state;
	}

    public void ToggleRight(bool state)
    {
        _PressedRight = state;
    }

    public void ToggleLeft(bool state)
    {
        _PressedLeft = state;
    }
}
