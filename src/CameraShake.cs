/*
 * Shakes this object's local position with DOTween on each guns-fired event while enabled; every
 * shot after the first kills the earlier tween, snaps back to zero and adds half the previous
 * intensity.
 */
using DG.Tweening;
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public float Duration = 0.5f;
    public float Intensity = 5;
    public int Vibrato = 20;
    public float Randomness = 40;

    private float prevIntensity;

    Tween shake;

    void OnEnable()
    {
        EventManager.OnGunsFired += EventManager_OnGunsFired;
    }
    void OnDisable()
    {
        EventManager.OnGunsFired -= EventManager_OnGunsFired;
    }
    private void EventManager_OnGunsFired(float intensity)
    {
        if (shake != null)
        {
            // Three shots of intensity 1 give 1, then 1 + 0.5 = 1.5, then 1 + 0.75 = 1.75.
            intensity += prevIntensity / 2;
            shake.Kill(false);
            transform.localPosition = Vector3.zero;
        }
        shake = transform.DOShakePosition(Duration, intensity * Intensity, Vibrato, Randomness);
        prevIntensity = intensity;
    }
}
