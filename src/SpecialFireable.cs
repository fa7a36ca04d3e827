using UnityEngine;
using WelbeVel.Utility;

/// <summary>
/// Fires a special power when EventManager reports that power as used, choosing targets and damage
/// by SpecialPowerType. OnEnable subscribes and resets damage to 100. InitializeSpecial can then
/// scale damage from the main gun's value, and FireSpecial hands targets to the inherited
/// OnFireCommand. Projectiles come from the projectile pool through EventManager and get a
/// collision layer chosen per power type.
/// </summary>
public class SpecialFireable : Fireable 
{
    [Header("Special Power variables")]
	public SpecialType SpecialPowerType;

    private void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;

        // Reset on every enable. A later InitializeSpecial call overrides it, and types that
        // method does not list keep 100.
        damage = 100f;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    void EventManager_OnSpecialUsed (SpecialType type, int amount)
    {
        if(type == SpecialPowerType)
        {
            FireSpecial();
        }
    }

    public void InitializeSpecial(float mainDamage)
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                // Torpedoes hit harder than the main gun: a mainDamage of 40 gives 60.
                damage = mainDamage * 1.5f;
                break;
            case SpecialType.Missile:
                damage = mainDamage * 1f;
                break;
        }
    }

    void FireSpecial()
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                Transform cameraPos = Camera.main.transform;
                Vector3 forward = Camera.main.transform.forward;
                // Three torpedoes aim at points 750 units ahead along the camera's forward vector
                // flattened to the ground plane. One is centred and two are offset 50 units to
                // either side along the camera's right. The flattened vector is not renormalised,
                // so a camera pitched 30 degrees down keeps about 0.87 of its length and the
                // centre point lands near 650 units ahead.
                OnFireCommand(base.transform.position + new Vector3(forward.x,0,forward.z) * 750 + cameraPos.right * 50, null, true);
                OnFireCommand(base.transform.position + new Vector3(forward.x, 0, forward.z) * 750, null, true);
                OnFireCommand(base.transform.position + new Vector3(forward.x, 0, forward.z) * 750 - cameraPos.right * 50, null, true);

                break;
            case SpecialType.Missile:
                // The missile is given its own position as target and false for the last argument,
                // unlike the torpedo shots.
                OnFireCommand(base.transform.position, null, false);
                break;
        }
    }
    
    protected override GameObject SpawnProjectile()
    {
        GameObject projectile = EventManager.RequestSpawnProjectile(shell);
        SetLayer(projectile);
        return projectile;
    }

    protected override void SetLayer(GameObject go)
    {
        // Defaults to SpecialPower, so any type not listed below also lands on that layer; only
        // Missile uses EnemyDetection.
        string layer = "SpecialPower";

        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                layer = "SpecialPower";
                break;
            case SpecialType.Airstrike:
                layer = "SpecialPower";
                break;
            case SpecialType.Missile:
                layer = "EnemyDetection";
                break;
        }

        go.SetLayerRecursively(LayerMask.NameToLayer(layer));
    }

    protected override bool CanAttack(Gun gun)
    {
        // Specials skip the attack check and fire whenever their event arrives.
        return true;
    }
}
