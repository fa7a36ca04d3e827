/*
 * Orbits the camera around Target each frame, using the touch panel's rotation combined with the
 * setting's rotation offset. SetCameraSettings tweens the orbit distance toward the new setting's
 * offset.
 */
using UnityEngine;
using DG.Tweening;

public class ShopCamera : MonoBehaviour 
{
    public GameObject Target;        
    public CameraTouchPanel TouchPanel; 
    public CameraSetting CurrentCameraSettings;

    [Header("Debug")]
    public float currentOffset;

    protected Tweener _tweenOffset;

    public void SetCameraSettings(CameraSetting cameraSetting)
    {
        CurrentCameraSettings = cameraSetting;
        if (_tweenOffset != null) { _tweenOffset.Kill(); }
        _tweenOffset = DOVirtual.Float(currentOffset, cameraSetting.Offset, cameraSetting.DurationOffset, a => currentOffset = a).
            SetEase(cameraSetting.Ease);
    }

    void LateUpdate()
    {
        if(Target != null && TouchPanel != null && CurrentCameraSettings != null)
        {
            Quaternion rotation = TouchPanel.GetRotation() * Quaternion.Euler(CurrentCameraSettings.RotationOffset);
            // With zero offsets and identity rotation, the camera sits currentOffset units behind
            // the target along -Z, looking forward.
            transform.position = CurrentCameraSettings.PositionOffset + Target.transform.position + rotation * Vector3.back * currentOffset;
            transform.rotation = rotation;
        }
    }
}
