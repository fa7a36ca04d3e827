/*
 * Links the control-settings buttons to the player's saved control choices. OnEnable adds a click
 * listener to each assigned button and sets its Selected state from Account.Instance. OnDisable
 * removes those same listeners. Paddels/Joystick and Tilt/Touch act as two exclusive pairs: a
 * click selects its own button, clears its partner's selection and passes the choice to
 * EventManager as an int. The toggle button copies its Selected state into AutoAim. Any button
 * field may be left null and is then skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WelbeVel.UI;
using DarkTonic.MasterAudio;
public class ControlsUI : MonoBehaviour
{
    public UIButton PaddelsButton;
    public UIButton JoystickButton;
    public UIButton TiltButton;
    public UIButton TouchButton;
    public UIButton ToggleButton;
    /// <summary>
    /// The lambdas are kept in fields so OnDisable can remove the same delegate instances; a
    /// freshly built lambda would not match, the old listener would stay attached, and a click
    /// after re-enabling would fire twice.
    /// </summary>
    UnityAction paddelsAction;
    UnityAction joystickAction;
    UnityAction tiltAction;
    UnityAction touchAction;
    protected virtual void OnEnable()
    {
        if (PaddelsButton != null)
        {
            paddelsAction = () =>
            {
                OnMovementControls(ThrottleType.Paddels);
            };
            PaddelsButton.onClick.AddListener(paddelsAction);
        }
        if (JoystickButton != null)
        {
            joystickAction = () =>
            {
                OnMovementControls(ThrottleType.Joystick);
            };
            JoystickButton.onClick.AddListener(joystickAction);
        }
        if (TiltButton != null)
        {
            tiltAction = () =>
            {
                OnRotateControls(ControlType.Tilt);
            };
            TiltButton.onClick.AddListener(tiltAction);
        }
        if (TouchButton != null)
        {
            touchAction = () =>
            {
                OnRotateControls(ControlType.Touch);
            };
            TouchButton.onClick.AddListener(touchAction);
        }
        if (ToggleButton != null)
        {
            ToggleButton.onClick.AddListener(OnToggleAim);
        }
        // Selection is restored from the account each time the panel is enabled; for example, with
        // MovementControls == Joystick, Paddels ends unselected and Joystick selected.
        if (PaddelsButton != null)
        {
            PaddelsButton.Selected = Account.Instance.MovementControls == ThrottleType.Paddels;
        }
        if (JoystickButton != null)
        {
            JoystickButton.Selected = Account.Instance.MovementControls == ThrottleType.Joystick;
        }
        if (TiltButton != null)
        {
            TiltButton.Selected = Account.Instance.RotateControls == ControlType.Tilt;
        }
        if (TouchButton != null)
        {
            TouchButton.Selected = Account.Instance.RotateControls == ControlType.Touch;
        }
        if (ToggleButton != null)
        {
            ToggleButton.Selected = Account.Instance.AutoAim;
        }
    }

    protected void OnDisable()
    {
        // The action check skips buttons that were null when OnEnable ran, since no listener was
        // added for them.
        if (PaddelsButton != null && paddelsAction != null)
        {
            PaddelsButton.onClick.RemoveListener(paddelsAction);
        }
        if (JoystickButton != null && joystickAction != null)
        {
            JoystickButton.onClick.RemoveListener(joystickAction);
        }
        if (TiltButton != null && tiltAction != null)
        {
            TiltButton.onClick.RemoveListener(tiltAction);
        }
        if (TouchButton != null && touchAction != null)
        {
            TouchButton.onClick.RemoveListener(touchAction);
        }
        if (ToggleButton != null)
        {
            ToggleButton.onClick.RemoveListener(OnToggleAim);
        }
    }
    /// <summary>
    /// The two movement buttons are kept mutually exclusive by comparing each one against the
    /// chosen type, not by toggling them.
    /// </summary>
    protected virtual void OnMovementControls(ThrottleType throttleType)
    {
        if (PaddelsButton != null)
        {
            PaddelsButton.Selected = throttleType == ThrottleType.Paddels;
        }
        if (JoystickButton != null)
        {
            JoystickButton.Selected = throttleType == ThrottleType.Joystick;
        }
        // EventManager receives the enum's underlying integer, not the enum itself.
        EventManager.SetMovementControl((int)throttleType);
    }
    protected virtual void OnRotateControls(ControlType rotateControls)
    {
        if (TiltButton != null)
        {
            TiltButton.Selected = rotateControls == ControlType.Tilt;
        }
        if (TouchButton != null)
        {
            TouchButton.Selected = rotateControls == ControlType.Touch;
        }
        // Rotation uses the same exclusive-pair pattern, with the ControlType value sent on as an
        // int.
        EventManager.SetCameraControl((int)rotateControls);
    }
    /// <summary>
    /// The button's current Selected state is read rather than AutoAim being flipped, so the
    /// account and the targeting event both match what the button shows after the click.
    /// </summary>
    protected virtual void OnToggleAim()
    {
        if (ToggleButton != null)
        {
            Account.Instance.AutoAim = ToggleButton.Selected;
            EventManager.ToggleTargeting(ToggleButton.Selected);
        }
    }
}
