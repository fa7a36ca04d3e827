/*
 * Enumerates player control actions, with NoInput meaning no action pressed.
 */
using UnityEngine;

public enum ButtonInputs
{
	NoInput,
	SteerLeft,
	SteerRight,
	Throttle,
	Brake,
	FireMain,
	FireTorpedo,
	Repair,
	Airstrike
}
