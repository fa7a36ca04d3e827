using UnityEngine;

[ExecuteInEditMode]
public class CameraFacingBillboard : MonoBehaviour
{
   void Update()
   {
       // Matches the main camera's facing each frame, in edit mode too, so the object stays
       // parallel to the view.
       transform.LookAt( transform.position + Camera.main.transform.rotation * Vector3.forward,
           Camera.main.transform.rotation * Vector3.up );
   }
}
