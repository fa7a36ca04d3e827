using UnityEngine;

/// <summary>
/// Trails the target's yaw at a fixed distance. Height and rotation are damped separately, and the
/// camera keeps no pitch or roll of its own.
/// </summary>
[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour 
{
    //weis het object dat de camera volgt

    public Transform target;
    public float distance = 10f;
    public float height = 5f;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;

    public void LateUpdate() 
    {        
		if (target)
		{
			//het object rotatie y vergelijken met het object van de camera
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;

			float currerntRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y; 

			//de rotatie van de camera updaten van wat de rotatie moet zijne tot de rotatie waar hij nu is
			currerntRotationAngle = Mathf.LerpAngle(currerntRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			// Damping times deltaTime is the fraction moved each frame: 3 at 60 fps moves 5%. Lerp
			// clamps at 1, so very long frames snap straight to the goal.
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			Quaternion currentRotation = Quaternion.Euler(0, currerntRotationAngle, 0);

			// Step back distance units along the damped yaw, not the target's actual yaw.
			transform.position = target.position;
			transform.position -= currentRotation * Vector3.forward * distance;

			//hoogte van de camera naar de goede positie opdragen
			transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);

			//de camera op het object richten
			transform.LookAt(target);
		}
    }

    public void Main()
    {
    }
}
