/*
 * Moves a projectile along a curved path by stretching an authored DOTween waypoint path to fit
 * the actual shot. SetBaseValues records the authored duration, the last waypoint's x as the
 * reference distance and the path object's height. DoPath and SetTarget then scale waypoint
 * spacing, height above that base and duration by the ratio of the real horizontal distance to the
 * reference. DoPath builds a new tween on this transform, and SelfDestruct kills it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PathShell : Projectile
{
    public DOTweenPath Path;
    public float baseDuration = 0;
    public float baseDistance = 0;
    public float baseHeight = 0;
    private Tween pathTween = null;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);

        DoPath(start.position, target);
    }

    public void DoPath(Vector3 start, Vector3 target)
    {
        // Holds one point per waypoint of the path component.
        Vector3[] path = new Vector3[Path.wps.Count];
       
        PathType type = PathType.CatmullRom;
        PathMode mode = PathMode.Full3D;
        int resolution = 2;

        // Ratio of real to authored range, measured on the ground plane; e.g. a 20 unit shot with
        // baseDistance 10 gives 2, which doubles path length, arc height and duration.
        float distance = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z)) / baseDistance ;

        float height = Path.transform.position.y / baseHeight;

        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 wp = Path.wps[i];
            float yDiff = wp.y - baseHeight;
            Vector3 direction = (target - start).normalized;
            // A waypoint's x over baseDistance is how far along the shot it sits, so with a ratio
            // of 2, x 5 lands 10 units from start and a point 3 above baseHeight rises to 6.
            float distanceScalar = wp.x / baseDistance;

            path[i] = new Vector3(start.x + direction.x * baseDistance * distance * distanceScalar, baseHeight + yDiff  * distance, start.z + direction.z * baseDistance * distance * distanceScalar);
        }

        float duration = baseDuration * distance;

        pathTween = transform.DOPath(path, duration, type, mode, resolution)
           .SetLookAt(0.1f);
    }

    public void SetTarget(Vector3 start, Vector3 target)
    {
        float distance = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z)) / baseDistance;
        float height = Path.transform.position.y / baseHeight;

        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 wp = Path.wps[i];
            float yDiff = wp.y - baseHeight;
            Vector3 direction = (target - start).normalized;
            float distanceScalar = wp.x / baseDistance;

            // Writes back into the path component's own waypoints, so a later call scales these
            // already adjusted points rather than the authored ones.
            Path.wps[i] = new Vector3(start.x + direction.x * baseDistance * distance * distanceScalar, baseHeight + yDiff * distance, start.z + direction.z * baseDistance * distance * distanceScalar);
            Debug.Log(Path.wps[i]);
        }
        Path.duration = baseDuration * distance;
        Path.DOPlay();
    }

    public void SetBaseValues()
    {
        baseDuration = Path.duration;
        Vector3 lastWaypoint = Path.wps[Path.wps.Count - 1];
        baseDistance = lastWaypoint.x;
        Vector3 originalPos = Path.transform.position;
        baseHeight = originalPos.y;
    }

    protected override void SelfDestruct()
    {
        base.SelfDestruct();

        // Stops the path tween so it no longer drives this transform once the projectile is gone.
        if (pathTween != null)
        {
            pathTween.Kill();
        }
    }
}
