/*
 * Turns this object toward the main camera each frame, world-up kept upward.
 */
using UnityEngine;

public class LookRotation : MonoBehaviour {
    void Update() {
        if (Camera.main != null) {
            transform.LookAt(Camera.main.transform.position, -Vector3.down);
        }
    }
}
