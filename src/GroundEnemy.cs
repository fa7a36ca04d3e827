/*
 * Ground unit that registers as an ally or enemy on Start and then spawns the ship named by its
 * GroundType. Speed, health, damage, fire rate and range come from EnemyShipData, with health and
 * damage scaled by the requested difficulty. It always uses the AntiTankGun prefab with FlakCannon
 * projectiles, picks its layer from IsAlly, and its Navigation does nothing.
 */
using Logic;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.Utility;

public class GroundEnemy : CharacterShip
{
    public GroundType GroundType;

    public bool IsAlly = false;
    private EnemyShipData shipData;
    private PlayerShipData playerData;
    /// <summary>
    /// Stays 1 unless InitializeShip receives EnemyShipData.
    /// </summary>
    private float difficultyModifier = 1;

    /// <summary>
    /// The unit is registered with EventManager before SpawnShip, so listeners learn of it before
    /// its ship is built.
    /// </summary>
    protected override void Start() {
        base.Start();
        if (IsAlly)
            EventManager.RegisterAlly(transform);
        else
            EventManager.RegisterEnemy(transform);
        SpawnShip(GroundType.ToString());
    }

    /// <summary>
    /// Health is set to data health times difficulty, then reset. For example, 200 at 1.5 gives
    /// 300. A Health component is required when enemy data exists. The fields are set before
    /// base.InitializeShip runs.
    /// </summary>
    protected override void InitializeShip(ShipObject obj) {
        var shipData = obj.EnemyData;
        this.shipData = shipData as EnemyShipData;
        playerData = obj.ShipData as PlayerShipData;
        if (this.shipData != null) {
            difficultyModifier = EventManager.RequestDifficulty();
            Speed = this.shipData.Speed;
            var health = GetComponent<Health>();
            health.StartHealth = this.shipData.Health * difficultyModifier;
            health.ResetHealth();
        }

        base.InitializeShip(obj);
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool controllable) {
        return Singleton<Database>.Instance.GetGun("AntiTankGun").Prefab;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot) {
        return ProjectileType.FlakCannon;
    }
    /// <summary>
    /// Damage is split evenly across gun slots. For example, 90 damage at 1.2 difficulty over 3
    /// slots gives 36 per slot. Without enemy data, all values are zero.
    /// </summary>
    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range) {
        if (shipData != null)
        {
            damage = shipData.Damage * difficultyModifier / shipData.GunSlots.Count;
            fireRate = shipData.FireRate;
            range = shipData.Range;
        }
        else {
            damage = 0;
            fireRate = 0;
            range = 0;
        }
    }

    /// <summary>
    /// Allies go on the Ally layer and every other unit on the Enemy layer, applied to the whole
    /// hierarchy.
    /// </summary>
    protected override void SetShipLayer(GameObject go) {
        if (IsAlly)
            UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Ally"));
        else
            UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Enemy"));
    }
    protected override Fireable AddFireableComponent() {
        return gameObject.AddComponent<GroundFireable>();
    }

    protected override void Navigation() {
        
    }
}
