/*
 * Makes the camera cull objects on Layer, and on Layer2 if named, beyond Range; other layers stay
 * 0, which uses the far clip plane.
 */
using UnityEngine;

public class LayerDistance : MonoBehaviour
{
	public string Layer;
	public float Range = 30;

	public string Layer2;

	void Start ()
	{
		Camera camera = GetComponent<Camera>();
		float[] distances = new float[32];

		distances[LayerMask.NameToLayer(Layer)] = Range;

		if (!string.IsNullOrEmpty(Layer2)) {
			distances[LayerMask.NameToLayer(Layer2)] = Range;
		}
		
		camera.layerCullDistances = distances;
	}

}
