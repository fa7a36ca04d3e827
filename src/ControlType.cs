/*
 * Enumerates the two control schemes: device tilt or touch.
 */
using UnityEngine;

public enum ControlType
{
	Tilt,
	Touch
}
