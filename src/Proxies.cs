/*
 * Strips the mesh renderer and filter on wake, then removes itself.
 */
using UnityEngine;

public class Proxies : MonoBehaviour {
	void Awake () {
		Destroy(GetComponent<MeshRenderer>());
		Destroy(GetComponent<MeshFilter>());
		Destroy(this);
	}
}
