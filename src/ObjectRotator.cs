/*
 * Rotates its own transform by speed degrees on each frame, not scaled by frame time, and only
 * while target is assigned; target itself is never moved.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    public Transform target;
    public Vector3 speed;
    private Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }

    // Update is called once per frame
    void Update () 
    {
        if (target != null)
        {
            myTransform.Rotate(speed);
        }
	}
}
