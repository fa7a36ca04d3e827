/*
 * Turns a cloth flag's wind with its root object and pauses the cloth while it is off screen.
 */
using UnityEngine;

public class FlagDirection : MonoBehaviour
{
    private Vector3 baseAcceleration, baseRandomAcceleration;
    private Cloth flag;

    private void Awake()
    {
        flag = GetComponent<Cloth>();
        baseAcceleration = flag.externalAcceleration;
        baseRandomAcceleration = flag.randomAcceleration;
    }

    private void OnBecameVisible()
    {
        flag.enabled = true;
    }

    private void OnBecameInvisible()
    {
        flag.enabled = false;
    }

	private void Update()
	{
		// The accelerations from the inspector, cached in Awake, are rotated by the root's current
		// rotation every frame.
		flag.externalAcceleration = Quaternion.Euler(transform.root.eulerAngles) * baseAcceleration;
		flag.randomAcceleration = Quaternion.Euler(transform.root.eulerAngles) * baseRandomAcceleration;
	}
}
