/*
 * Makes a ground weapon fire on its own. At Start it builds a child trigger sphere sized to the
 * weapon range, and that child's EnemyDetection event fires at each target it reports. Each firing
 * also turns every gun toward the target's world yaw.
 */
using UnityEngine;

public class GroundFireable : Fireable
{
    protected override void Start()
    {
        base.Start();
        GameObject go = new GameObject
        {
            transform = { parent = transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero },
            layer = LayerMask.NameToLayer("PlayerTriggers"),
            name = "EnemyDetection" + SlotType
        };
        SphereCollider coll = go.AddComponent<SphereCollider>();
        coll.radius = range;
        coll.isTrigger = true;

        // OnDisable removes this listener again, finding the child by its EnemyDetection
        // component.
        go.AddComponent<EnemyDetection>().FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }

    private void OnDisable()
    {
        GetComponentInChildren<EnemyDetection>().FireOnEnemy.RemoveListener(AutomaticFireOnTarget);
    }

    private void AutomaticFireOnTarget(Transform target)
    {
        if (target != null)
        {
            OnFireCommand(target.position, target);
        }
    }

    protected override void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        base.OnFireCommand(targetPosition, target);
        // This is the world yaw of the direction from this object to the target. Gun.Rotate
        // subtracts its root's yaw to turn it into a local angle.
        float y = Quaternion.LookRotation(targetPosition - transform.position).eulerAngles.y;
        for (int i = 0; i < Guns.Count; i++)
        {
            Guns[i].Rotate(y);
        }
    }

    protected override GameObject SpawnProjectile()
    {
        GameObject o = EventManager.RequestSpawnProjectile(shell);
        SetLayer(o);
        return o;
    }

}
