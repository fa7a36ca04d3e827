using UnityEngine;

namespace BRIDAVEX
{
    /// <summary>
    /// Data per wheel
    /// </summary>
    [System.Serializable]
    public class Wheel
    {
        #region Variables



        /// <summary>
        /// Wheel Location
        /// </summary>
        public WheelLocation wheelLocation;

        /// <summary>
        /// WheelMeshPlacement matches these values to attach meshes, so each physics wheel needs
        /// its own location.
        /// </summary>
        public enum WheelLocation
        {
            /// <summary>
            /// None is the default for a field left unset. Two None entries would still match each
            /// other.
            /// </summary>
            None,
            FL,
            FR,
            RL,
            RR,
            ML,
            MR,

        }
        /// <summary>
        /// Reference to the physics based wheel (rigidbody and collider)
        /// </summary>
        public WheelCollider wheelCollider;

        /// <summary>
        /// Reference to the animatable wheel mesh
        /// </summary>
        public Transform wheelTransform;

        /// <summary>
        /// Reference to the animatable caliper mesh
        /// </summary>
        public Transform caliperTransform;

        /// <summary>
        /// Wheel system flags
        /// </summary>
        public bool steer, drive, brake = true, handbrake, invertSteeringAngle;

        /// <summary>
        /// Should this wheel generate tire marks?
        /// </summary>
        public bool generateTireEffects = true;
        #endregion
    }
}
