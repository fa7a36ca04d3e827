using UnityEngine;

namespace BRIDAVEX
{
    /// <summary>
    /// This class defines the vehicle's driver camera config
    /// </summary>
    public class VehicleViewConfig : MonoBehaviour
    {
        /// <summary>
        /// A reference to the lookAtPoint
        /// </summary>
        public Transform lookAtPoint;
        /// <summary>
        /// A reference to the driverView
        /// </summary>
        public Transform driverView;
        /// <summary>
        /// Distance between the viewPoint and the vehicle
        /// </summary>
        public float viewDistance = 10.0f;
        /// <summary>
        /// Height of the viewPoint
        /// </summary>
        public float viewHeight = 3.5f;
        /// <summary>
        /// Minimum point the camera can get to the ground - useful to don't get the camera under the terrain or dip inside some weird collider
        /// </summary>
        public float viewMinHeight = 0.0f;
        /// <summary>
        /// The damping of the movement smoothness - bigger is faster
        /// </summary>
        public float viewDamping = 3.0f;
        /// <summary>
        /// Minimum distance for the camera to be enabled to see the vehicle
        /// </summary>
        public float viewMinDistance = 3.8f;
    }
}
