/*
 * Cycles the camera control type from a button and keeps the button label in step. Start registers
 * SetControlType with EventManager to receive the current control value. SwitchControls moves to
 * the next defined ControlType value, wrapping back to 0, and sends the new value through
 * EventManager.SetCameraControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPicker : MonoBehaviour
{
    public Text buttonText;
    private ControlType rotateControlInput;

    private int index;

    void Start()
    {
        EventManager.GetCameraControl(SetControlType);
    }

    private void SetControlType(int control)
    {
        rotateControlInput = (ControlType)control;
        index = control;

        buttonText.text = rotateControlInput.ToString();
    }


    public void SwitchControls()
    {
        index++;

        // Wraps around once the index is past the defined values: if ControlType defines 0, 1 and
        // 2, pressing at 2 gives 3, which is not defined, so the index resets to 0.
        if (!System.Enum.IsDefined(typeof(ControlType), index))
        {
            index = 0;
        }

        SetControlType(index);
        EventManager.SetCameraControl(index);
    }
}
