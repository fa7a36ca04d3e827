using UnityEngine;

public class Rotate : MonoBehaviour {

	public Vector3 Direction;
	
	// Update is called once per frame
	void Update () {
		// Direction is degrees per second on each axis, applied in local space.
		transform.localRotation *= Quaternion.Euler(Direction*Time.deltaTime);
	}
}
