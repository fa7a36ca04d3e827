/*
 * Component holding the target speed for a brake zone, 50 by default.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class SAICBrakeZone : MonoBehaviour {
	public float targetSpeed = 50f;
}
