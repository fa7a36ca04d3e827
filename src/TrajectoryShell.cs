/*
 * Flies a shell to a target point with DOTween. X and Z ease toward the target with OutCubic,
 * while a separate Y tween, eased by an AnimationCurve, shapes the arc, turns the shell and
 * destroys it on completion.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class TrajectoryShell : Projectile
{
    public AnimationCurve TrajectoryCurve;
    public AnimationCurve CloseDistanceTrajectory;
    float angle;
    Rigidbody rbody;

    Vector3 _target;

    float speed;
    float targetY;
    private float startY;
    private Tween trajTween;
    private Vector3 step;
    private Vector3 lastPos;

    protected override void Awake()
    {
        base.Awake();
        rbody = GetComponent<Rigidbody>();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);

        _target = target;

        float measuredDistance = Vector3.Distance(transform.position, target);
        // This is the tween duration in seconds: 600 units take 2 s. Distances up to 400 use the
        // close-range curve.
        speed = measuredDistance / 300.0f;
        AnimationCurve curve = (measuredDistance <= 400f) ? CloseDistanceTrajectory : TrajectoryCurve;

        // distance / 8 clamped to 20..80: 100 units gives 20, and 600 gives 75.
        float arcHeight = Mathf.Clamp(measuredDistance / 8.0f, 20f, 80f);

        targetY = target.y + arcHeight;
        step = (target - transform.position).normalized * speed;
        transform.DOMoveX(target.x, speed).SetEase(Ease.OutCubic);
        transform.DOMoveZ(target.z, speed).SetEase(Ease.OutCubic);

        Vector3 vector = transform.position;
        startY = vector.y;
        lastPos = transform.position;

        trajTween = transform.DOMoveY(targetY, speed).SetEase(curve).OnUpdate(TrajectoryUpdate).OnComplete(OnComplete);
    }

    void TrajectoryUpdate()
    {
        Vector3 vector = transform.position - lastPos;
        // Points the shell along the negative of this frame's displacement.
        transform.rotation = Quaternion.LookRotation(-vector);
        lastPos = transform.position;
    }

    private void OnComplete()
    {
        SelfDestruct();
    }
}
