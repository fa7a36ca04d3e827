/*
 * Each frame, scales the object around startScale by pulseScale times a cosine of unscaled time,
 * so the pulse keeps running when timeScale is zero.
 */
using System;
using UnityEngine;

public class ScaleWobble : MonoBehaviour
{
    public float speed = 1;
    public float pulseScale;
    public Vector3 startScale;

    void Update()
    {
        var scale = Vector3.one;
        scale.x = startScale.x + (float)Math.Cos(Time.unscaledTime * speed)*pulseScale;
        scale.y = startScale.y + (float)Math.Cos(Time.unscaledTime* speed)*pulseScale;
        scale.z = startScale.z + (float)Math.Cos(Time.unscaledTime * speed)*pulseScale;
        this.transform.localScale = scale;
    }
}
