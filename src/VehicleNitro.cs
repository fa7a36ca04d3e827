/*
 * Pushes the attached Rigidbody forward along its own axis when key is used, either as a single
 * velocity change per press or as a constant acceleration while the key is held.
 */
using UnityEngine;

public class VehicleNitro : MonoBehaviour
{
	public enum Mode
	{
		Acceleration,
		Impulse
	}

	public Mode mode;
	public float value = 10;
	public float maxVelocity = 50;
	public KeyCode key = KeyCode.N;

	private Rigidbody m_rigidbody;

	private void OnEnable()
	{
		m_rigidbody = GetComponent<Rigidbody>();
	}

	private void Update()
	{
		// Impulse adds value straight to velocity once per press, ignoring mass; the speed check
		// runs before the push, so speed can end above maxVelocity.
		if (mode == Mode.Impulse && Input.GetKeyDown(key))
		{
			if (m_rigidbody.velocity.magnitude < maxVelocity)
			{
				m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
			}
		}
	}

	private void FixedUpdate()
	{
		// Runs in FixedUpdate because it applies force on every physics step while the key is
		// held.
		if (mode == Mode.Acceleration && Input.GetKey(key))
		{
			if (m_rigidbody.velocity.magnitude < maxVelocity)
			{
				m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
			}
		}
	}
}
