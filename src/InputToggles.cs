/*
 * Turns off every toggle in Toggles that is on while no finger touches the screen, checked each
 * physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputToggles : MonoBehaviour
{
    public Toggle[] Toggles;

    private void FixedUpdate()
    {
        foreach (var toggle in Toggles)
        {
            if (toggle != null)
            {
                if (toggle.isOn)
                {
                    if (Input.touchCount == 0)
                    {
                        toggle.isOn = false;
                    }
                }
            }
        }
    }
}
