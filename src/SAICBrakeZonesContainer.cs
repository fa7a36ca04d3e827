using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;

/// <summary>
/// Contains brake zones that the SAIN must adhere to
/// </summary>
public class SAICBrakeZonesContainer : MonoBehaviour {

	public List<Transform> brakeZones = new List<Transform>();

	void OnDrawGizmos()
	{
		for(int i=0;i<brakeZones.Count;i++){
			Gizmos.matrix = brakeZones[i].transform.localToWorldMatrix;
			Gizmos.color = new Color(1,0,0,0.25f);
			// Each listed zone needs a BoxCollider or drawing throws in the editor.
			Vector3 scale = brakeZones[i].GetComponent<BoxCollider>().size;
			Gizmos.DrawCube(Vector3.zero, scale);
		}
	}
}
