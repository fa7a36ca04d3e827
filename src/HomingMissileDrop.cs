/*
 * Fires homing missiles. Awake loads the homing-missile shell and the airstrike damage. Each
 * FireAway marks the drop as firing, spawns one missile at this position aimed at the target with
 * damage radius on, and starts Reload.
 */
using System.Collections;
using UnityEngine;

public class HomingMissileDrop : BombDrop
{
    private float damage;

    protected override void Awake()
    {
        Bomb = WelbeVel.Singleton<Database>.Instance.GetProjectile(ProjectileType.HomingMissile).Shell;
        damage = EventManager.RequestSpecialDamage(SpecialType.Airstrike);
    }

    protected override IEnumerator FireAway(Transform target)
    {
        isFiring = true;
        Attack(target);
        StartCoroutine(Reload());

        yield return null;
    }

    public virtual void Attack(Transform target)
    {
        GameObject o = EventManager.RequestSpawnProjectile(Bomb);
        o.transform.position = transform.position;
        // target must be non-null, since its position is read directly.
        o.GetComponent<HomingAirstrike>().SetProjectile(target, target.position, damage, true);
    }
}
