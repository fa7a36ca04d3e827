/*
 * Player ship whose stats come from the account's chosen ship and commander plus upgrade levels.
 * Start publishes it to the AI, loads the commander, spawns the ship and applies speed and armor.
 * The protected overrides supply each slot's gun prefab, projectile, sound, damage, fire rate and
 * range, plus the ship's layer and fire component. Each stat lerps between the ship data's min and
 * max by upgrade level over 5, adds the commander's bonus and clamps to 0..1. While enabled it
 * answers event requests for its transform and special damage, handles speed pickups and reports
 * speed changes.
 */
using System.Collections;
using BRIDAVEX;
using UnityEngine;

public class Player : PlayerShip
{
    [Header("Sounds")]
    public AudioClip MainFire, AutoFire;

    protected CommanderDataObject commanderData;

    public BRIDAVEX.VehicleController Controller;
    private float lastSpeed = 0;

    private GameObject flag;

    public PlayerShipData PlayerShipData { get; protected set; }

    protected override void InitializeShip(ShipObject obj)
    {
        ShipDataObject data = obj.ShipData;
        // The cast throws if ShipData is another type, so the null check below only reports a
        // missing ShipData; GetGunValues and SetShipStats read PlayerShipData later.
        PlayerShipData = (PlayerShipData)data;
        base.InitializeShip(obj);

        if (PlayerShipData == null)
        {
            Debug.LogError("Player " + ShipID + " ship does not have PlayerShipData:");
        }

        SpecialFireable[] specials = GetComponents<SpecialFireable>();
        for (int i = 0; i < specials.Length; i++)
        {
            // Each special fireable on this object starts from the ship's primary damage.
            specials[i].InitializeSpecial(setVehicleStats.GetPrimaryDamage());
        }

        if (flagSpawner != null && flagSpawner.flag != null)
        {            
            flag = flagSpawner.flag.gameObject;
        }

        SpawnFlag();
        ResetFlag();
    }

    protected override void SpawnFlag()
    {
        base.SpawnFlag();

        if (flagSpawner != null && flagSpawner.flag != null)
        {
            flag = flagSpawner.flag.gameObject;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.OnPickup += EventManager_OnPickup;
        EventManager.OnRequestPlayer += EventManager_OnRequestPlayer;
        EventManager.OnRequestSpecialDamage += EventManager_OnRequestSpecialDamage;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        EventManager.OnPickup -= EventManager_OnPickup;
        EventManager.OnRequestPlayer -= EventManager_OnRequestPlayer;
        EventManager.OnRequestSpecialDamage -= EventManager_OnRequestSpecialDamage;
    }

    protected override void Start()
    {
        base.Start();

        SetupPlayerForAI();

        commanderData = Database.Instance.Commanders[Account.Instance.CurrentCommandorIndex];

        SpawnShip(Database.Instance.Tanks[Account.Instance.CurrentShipIndex].ID);

        SetShipStats();

        Controller = GetComponent<BRIDAVEX.VehicleController>();
    }

    override protected void FixedUpdate()
    {
        base.FixedUpdate();

        // Reports speed as a signed fraction of the top speed for the current direction, e.g. 10
        // against a forward max of 20 gives 0.5; it is only sent when the speed changed since the
        // last physics step.
        if (Controller.speed != lastSpeed)
        {
            EventManager.PlayerSpeedChanged((Controller.speed > 0 ? Controller.speed / Controller.maxSpeedForward : Controller.speed / Controller.maxSpeedReverse));
            lastSpeed = Controller.speed;
        }
    }

    public void ResetSpeed()
    {
        currentSpeed = 0;
    }

    public void ResetFlag()
    {
        // Started by name, so renaming FlagReset breaks this call without a compile error.
        StartCoroutine("FlagReset");
    }

    private IEnumerator FlagReset()
    {
        flag.SetActive(false);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        flag.SetActive(true);

    }

    protected float GetCalcUpgrade(UpgradeSlotType slotType)
    {
        // Turns an upgrade level into a lerp factor: level 3 gives 0.6 and level 5 gives 1;
        // Mathf.Lerp clamps the factor, so higher levels act like 5.
        return ShipStats.GetUpgrade(slotType).Level / 5f;
    }

    public void SetShipStats()
    {
        if (ShipStats != null)
        {
            float calcUpgrade = GetCalcUpgrade(UpgradeSlotType.Speed);
            // Example: SpeedLvlMin 0.2, SpeedLvlMax 0.8 and level 3 give 0.56; a commander bonus
            // of 0.1 times commander Speed 2 adds 0.2 for 0.76, and Clamp01 caps any sum at 1.
            Speed = Mathf.Clamp01(Mathf.Lerp(PlayerShipData.SpeedLvlMin, PlayerShipData.SpeedLvlMax, calcUpgrade) + (PlayerShipData.CommanderSpeed * commanderData.Speed));
            setVehicleStats.PassVehicleSpeed(Speed);
            PlayerHealth plHealth = GetComponent<PlayerHealth>();

            if (plHealth != null)
            {
                calcUpgrade = GetCalcUpgrade(UpgradeSlotType.Armor);
                // Armor uses the same lerp-plus-commander pattern, and GetArmor turns the clamped
                // result into StartHealth.
                plHealth.StartHealth = (setVehicleStats.GetArmor(Mathf.Clamp01(Mathf.Lerp(PlayerShipData.ArmorLvlMin, PlayerShipData.ArmorLvlMax, calcUpgrade) + (PlayerShipData.CommanderArmor * commanderData.Armor))));
                plHealth.ResetHealth();
            }
        }
    }

    private float EventManager_OnRequestSpecialDamage(SpecialType item)
    {
        // Multiplies primary damage by type: Torpedo 1x, Missile and Airstrike 3.5x, Flamethrower
        // 3x, so 20 becomes 70 for an airstrike; any other type gets 0.
        switch (item)
        {
            case SpecialType.Torpedo:
                return setVehicleStats.GetPrimaryDamage();
            case SpecialType.Missile:
            case SpecialType.Airstrike:
                return setVehicleStats.GetPrimaryDamage() * 3.5f;
            case SpecialType.Flamethrower:
                return setVehicleStats.GetPrimaryDamage() * 3;
        }

        return 0;
    }

    public void EventManager_OnPickup(PickupType type, float value)
    {
        // Only speed pickups matter here; the pickup value scales the current Speed to get the
        // boost.
        if(type == PickupType.Speed)
           IncreaseSpeed(Speed * value, 10f);
    }

    Transform EventManager_OnRequestPlayer()
    {
        return transform;
    }

    protected override void OnGunSpawned(Gun gun)
    {
        gun.gameObject.AddComponent<FlamethrowerFire>();
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        GameObject result = null;

        // Both Find calls need a match, one for this slot in the ship data and one for the gun
        // upgrade in ShipStats, or the lookups below hit null.
        ShipDataObject.GunSlot gunSlot = Data.GunSlots.Find(x => x.SlotType == slot);

        UpgradeSlotType usType = controllable ? UpgradeSlotType.PrimairyGun : UpgradeSlotType.SecondaryGun;
        // Level over 5 picks a gun from the upgrade list: with 4 guns, level 3 gives round(0.6 * 4
        // - 1) = round(1.4) = 1, level 0 gives -1, which is clamped to 0 below, and level 5 gives
        // 3.
        int gunIndex = Mathf.RoundToInt((ShipStats.Upgrades.Find(x => x.SlotType == usType).Level / 5f) * gunSlot.UpgradeGunNames.Length - 1);
       
        gunIndex = Mathf.Clamp(gunIndex, 0, gunSlot.UpgradeGunNames.Length - 1);


        result = Database.Instance.GetGun(gunSlot.UpgradeGunNames[gunIndex]).Prefab;

        if (controllable)
        {
            // CanPitch is set on the database prefab itself, so every gun later instantiated from
            // it carries the flag.
            result.GetComponent<Gun>().CanPitch = true;
        }

        return result;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType projectile = ProjectileType.FlakCannon;

        // D side guns fire machine gun rounds; every other slot uses flak cannon.
        if (slot == SlotType.SideGunsD)
        {
            projectile = ProjectileType.MachineGun;
        }
        else if (slot == SlotType.JPSideGunsD)
        {
            projectile = ProjectileType.MachineGun;
        }

        return projectile;
    }

    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        damage = 2f;
        fireRate = 2f;
        range = 400f;

        float calcUpgrade = GetCalcUpgrade(UpgradeSlotType.PrimairyGun);
        float dmg1 = setVehicleStats.GetPrimaryDamage(Mathf.Clamp01(Mathf.Lerp(PlayerShipData.PrimaryGunLvlMin, PlayerShipData.PrimaryGunLvlMax, calcUpgrade) + (PlayerShipData.CommanderPrimaryDamage * commanderData.PrimaryGun)));

        calcUpgrade = GetCalcUpgrade(UpgradeSlotType.SecondaryGun);
        float dmg2 = setVehicleStats.GetAutomaticDamage(Mathf.Clamp01(Mathf.Lerp(PlayerShipData.AutomaticGunLvlMin, PlayerShipData.AutomaticGunLvlMax, calcUpgrade) + (PlayerShipData.CommanderAutomaticDamage * commanderData.AutomaticGun)));

        GunSlotTypeModifier gunModifier = PlayerShipData.GetGunModifiers(slot);

        // Controllable slots use the primary damage at fire rate 1.5 and the others the automatic
        // damage at 2; both are scaled by the slot's damage modifier and set to range 250, so the
        // 2, 2 and 400 defaults above are replaced on every return.
        if (PlayerShipData.GunSlots.Find(gs => gs.SlotType == slot).Controllable)
        {
            damage = dmg1 * gunModifier.Damage;
            fireRate = 1.5f;
            range = 250;
        }
        else
        {
            damage = dmg2 * gunModifier.Damage;
            fireRate = 2f;
            range = 250;
        }
    }

    protected override AudioClip SetSoundForSlot(SlotType slot)
    {
        AudioClip audio = MainFire;

        // Matches GetProjectileForSlot: the D side guns get the automatic fire sound.
        if (slot == SlotType.SideGunsD)
        {
            audio = AutoFire;
        }
        else if (slot == SlotType.JPSideGunsD)
        {
            audio = AutoFire;
        }

        return audio;
    }

    #region Testing Functions

    public void SetGunForSlot()
    {
        SetGunForSlot(SlotType.MainGunsA1, Database.Instance.GetGun("PrimaryManualGunsA1").Prefab);
    }

    #endregion Testing Functions

    protected override void SetShipLayer(GameObject go)
    {
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Player"));
    }

    protected override Fireable AddFireableComponent()
    {
        return gameObject.AddComponent<PlayerFireable>();
    }

    protected override void OnSpeedChanged()
    {
        // Sent as the fraction of the ship's Speed stat currently used.
        EventManager.PlayerSpeedChanged(currentSpeed / Speed);
    }

    private void SetupPlayerForAI()
    {                                                              
        // Publishes this object as the Behavior Designer global variable named Player so behavior
        // trees can read it.
        BehaviorDesigner.Runtime.GlobalVariables.Instance.SetVariable("Player", new BehaviorDesigner.Runtime.SharedGameObject{Value = gameObject});
    }

    [Header("Player Damage Testing")]
    public float DamageMainGunsA1 = 50;
    public float DamageMainGunsA2 = 25;
    public float DamageSideGunsB = 0.1f;
    public float DamageSideGunsC = 0.1f;
    public float DamageSideGunsD = 0.1f;
    public float FireRateMainGunsA1 = 1.1f;
    public float FireRateMainGunsA2 = 0.5f;
    public float FireRateSideGunsB = 400;
    public float FireRateSideGunsC = 250;
    public float FireRateSideGunsD = 100;
}
