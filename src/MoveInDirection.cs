/*
 * Each physics step moves the object by Direction plus a downward Gravity set in Start, while
 * Direction shrinks by 98% of itself per second.
 */
using UnityEngine;

public class MoveInDirection : MonoBehaviour, IDirectionMover {

	public Vector3 Direction { get; set; }

	public Vector3 Gravity { get; set; }

	public float Speed { get; set; }

	void Start()
	{
		Gravity = new Vector3(0f, -50f, 0f);
	}

	void FixedUpdate () {
		Direction -= Direction * 0.98f * Time.deltaTime;
		transform.position += (Direction + Gravity) * Time.deltaTime;
	}
}
