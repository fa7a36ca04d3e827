/*
 * Assigns wheel mesh transforms to the VehicleController wheels on Awake, matching each configured
 * entry to wheels by WheelLocation. Wheels with no matching entry keep their existing transform.
 */
using System;
using UnityEngine;

namespace BRIDAVEX
{
    public class WheelMeshPlacement : MonoBehaviour
    {
        [Serializable]
        public class WheelMesh
        {
            public Wheel.WheelLocation WheelLocation;
            public Transform WheelTransform;
        }

        public WheelMesh[] WheelMeshes;

        private void Awake()
        {
            VehicleController controller = GetComponentInParent<VehicleController>();
            if (controller != null)
            {
                for (int i = 0; i < WheelMeshes.Length; i++)
                {
                    if(controller.wheels != null) { 
                        for (int j = 0; j < controller.wheels.Length; j++)
                        {
                            // Every wheel with a matching location gets the mesh. If two entries
                            // share a location, the later entry's transform is the one kept.
                            if (WheelMeshes[i] != null && WheelMeshes[i].WheelLocation == controller.wheels[j].wheelLocation)
                            {
                                controller.wheels[j].wheelTransform = WheelMeshes[i].WheelTransform;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("VehicleController Placement is Null on object:" + gameObject.name);
            }
        }
    }
}
