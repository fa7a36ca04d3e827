/*
 * Rotates a transform, itself by default, by speed in Euler degrees every frame. The turn is per
 * frame, not per second, so the rotation rate follows the frame rate.
 */
using UnityEngine;

namespace WelbeVel.UI
{
    public class UIRotate : MonoBehaviour
    {
        public Transform target;

        public Vector3 speed;

        private void Awake()
        {
            if (target == null)
            {
                target = this.transform;
            }
        }

        private void  Update()
        {
            if(target != null)
                target.Rotate(speed);
        }
    }
}
