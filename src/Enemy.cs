/*
 * Sets up an enemy tank from its data asset. On Start it registers its transform with the
 * EventManager and spawns the ship named by its TankType. InitializeShip then takes a ShipObject
 * and reads both enemy and player data from it. Speed and health come from the enemy data, with
 * health scaled by the difficulty modifier. Gun prefabs come from the player data's first gun
 * slot, and per-gun damage is the enemy damage scaled by difficulty and split across the player
 * data's gun slots.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.Utility;

public class Enemy : CharacterShip {

    public bool IsBoss;
    public TankType TankType;

    protected EnemyShipData shipData;
    protected PlayerShipData playerData;
    /// <summary>
    /// Stays 1 when there is no enemy data; otherwise it is set from the requested difficulty
    /// before health is computed.
    /// </summary>
    protected float difficultyModifier = 1.0f;

    protected override void Start()
    {
        base.Start();
        Register();
        // The TankType name is used as the ship ID, though a subclass may override SpawnShip and
        // ignore it, as EnemyConvoy does.
        SpawnShip(TankType.ToString());
    }

    protected virtual void Register()
    {
        EventManager.RegisterEnemy(transform);
    }

    protected override void InitializeShip(ShipObject obj)
    {
        shipData = obj.EnemyData as EnemyShipData;
        playerData = obj.ShipData as PlayerShipData;

        // Without enemy data, speed, modifier and health keep their current values, but base
        // initialisation still runs.
        if (shipData != null) {
            setVehicleStats.PassVehicleSpeed(shipData.Speed);
            difficultyModifier = GetDifficultyModifier();
            var health = GetComponent<Health>();
            // Example: Health 200 with a modifier of 1.5 gives a start health of 300.
            health.StartHealth = shipData.Health * difficultyModifier;
            health.ResetHealth();
        }

        base.InitializeShip(obj);
    }

    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        // Ignores both the slot and the controllable flag: every slot gets the prefab of the first
        // upgrade gun name in the player data's first gun slot.
        return Singleton<Database>.Instance.GetGun(playerData.GunSlots[0].UpgradeGunNames[0]).Prefab;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        // Slots not listed below stay None.
        ProjectileType projectile = ProjectileType.None;
        switch (slot) {
            case SlotType.MainGunsA1:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.MainGunsA2:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.SideGunsB:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.SideGunsC:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.SideGunsD:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.JPMainGunsA1:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.JPSideGunsB2:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.JPSideGunsC:
                projectile = ProjectileType.FlakCannon;
                break;
            case SlotType.JPSideGunsD:
                projectile = ProjectileType.FlakCannon;
                break;
        }
        return projectile;
    }

    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        if (shipData != null) {
            // Damage is shared across the gun slots: Damage 60, modifier 1.5 and 3 slots gives 30
            // per gun. Fire rate and range are not scaled.
            damage = shipData.Damage * difficultyModifier / playerData.GunSlots.Count;
            fireRate = shipData.FireRate;
            range = shipData.Range;
        } else {
            damage = 0f;
            fireRate = 0f;
            range = 0f;
        }
        switch (slot) {
            case SlotType.MainGunsA1:
                break;
            case SlotType.MainGunsA2:
                break;
            case SlotType.SideGunsB:
                break;
            case SlotType.SideGunsC:
                break;
            case SlotType.SideGunsD:
                break;
        }
    }

    protected override void SetShipLayer(GameObject go)
    {
        // Applies the Enemy layer through the hierarchy, passing the Wheels layer as well.
        go.SetLayerRecursively(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Wheels"));
    }

    protected override Fireable AddFireableComponent()
    {
        // Firing for this ship is driven by the attack event of a BehaviorEventListener rather
        // than by this class.
        return gameObject.AddComponent<EnemyFireable>();
    }
}
