/*
 * Writes a transform's world forward direction into the water material's _WorldLightDir vector
 * every frame, in the editor as well because of ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterLichtSource : MonoBehaviour {

    public  Transform   LichtSource;
    public  Material    WaterMaterial;

	
	// Update is called once per frame
	void Update () {
        if(LichtSource!=null && WaterMaterial!=null)
      {
            WaterMaterial.SetVector("_WorldLightDir", LichtSource.rotation * Vector3.forward );

        }
    }
}
