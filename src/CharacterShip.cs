/*
 * Spawns a ship from a database record and arms it. SpawnShip looks the ID up in the Database
 * singleton and takes the prefab's ShipObject data. For player-controlled ships it loads saved
 * upgrade stats, then instantiates the prefab under SpawnParent (or this transform) and builds one
 * Fireable per gun slot, placing a gun at each of that slot's locations. Subclasses supply gun
 * prefabs, projectiles, sounds, gun values and layers through the virtual hooks; the base versions
 * return defaults, including a null gun prefab, so no guns are instantiated. Save and Load keep
 * ShipStats as an XML string in SecurePlayerPrefs under the key "<id>_Stats".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeVel;

public class CharacterShip : Ship //init ships
{
    [Header("CharacterShip Initialization")]
    public Transform SpawnParent;
    public LayerMask FireLayer;
    protected List<Fireable> _fireables = new List<Fireable>();
    public ShipDataObject Data { get; protected set; } //stats from ships
    public ShipStats ShipStats { get; protected set; } //upgrades for ship
    public List<Fireable> Fireables { get { return _fireables; } }
    public string ShipID { get; protected set; }
    public Action OnShipStatsChanged;

    public virtual bool IsPlayerController { get { return false; } } //check for player or not

    protected SetVehicleStats setVehicleStats;
    protected FlagSpawner flagSpawner;

    public virtual void SpawnShip(string ID)
    {
        // An unknown ID only logs a message: ShipID, Data and ShipStats keep their previous values
        // and nothing is instantiated.
        Database.Tank tank = Singleton<Database>.Instance.GetTank(ID); //get ship data from database
        setVehicleStats = GetComponent<SetVehicleStats>();
        if (tank != null)
        {
            ShipID = ID;
            ShipObject shipObject = tank.Prefab.GetComponent<ShipObject>();
            if (shipObject != null) //get data from ship
            {
                // Data is set before Load runs, so Load's default path can read
                // PlayerShipData.Locked from it.
                Data = shipObject.ShipData;
            }
            if (IsPlayerController) //if player get data from savings
            {
                // Loading comes before the ship and guns are built, so ShipStats is already set
                // when the gun hooks in InitializeShip run.
                Load();
            }
            InstantiateShip(tank.Prefab);
            InitializeShip(shipObject);
            // Movement is initialized last, after the ship model and guns exist under this object.
            TrackMovement movement = GetComponent<TrackMovement>();
            if (movement != null)
            {
                movement.Initialize();
            }
        }
        else
        {
            Debug.Log("No data object was found with ID: " + ID);
        }
    }
    /// <summary>
    /// Adds one Fireable component per entry in GunSlots and appends it to _fireables in the same
    /// order. Guns are instantiated only when GetGunForSlot returns a prefab. Locations, YRotation
    /// and RotationLimit are read as parallel lists by index j, so YRotation and RotationLimit need
    /// at least as many entries as Locations. A slot with 3 locations yields 3 Gun instances in
    /// that Fireable's Guns list.
    /// </summary>
    protected virtual void InitializeShip(ShipObject obj) //setup all guns
    {
        ShipDataObject shipData = obj.ShipData;
        if (shipData == null) { return; }
        Data = shipData;
        for (int i = 0; i < shipData.GunSlots.Count; i++)
        {
            Fireable fireable = AddFireableComponent();
            _fireables.Add(fireable);
            fireable.SlotType = shipData.GunSlots[i].SlotType;
            fireable.Controllable = shipData.GunSlots[i].Controllable;
            fireable.ProjectileType = GetProjectileForSlot(fireable.SlotType);
            fireable.FireLayer = FireLayer;
            fireable.FireClip = SetSoundForSlot(fireable.SlotType);
            float damage, fireRate, range;
            // Without an override these come back as damage 1, fire rate 1 and range 400.
            GetGunValues(fireable.SlotType, out damage, out fireRate, out range); //stats of guns
            fireable.SetGunValues(damage, fireRate, range, IsPlayerController);

            GameObject gunPrefab = GetGunForSlot(fireable.SlotType, fireable.Controllable); //instantiate gun
            if (gunPrefab != null)
            {
                for (int j = 0; j < shipData.GunSlots[i].Locations.Count; j++)
                {
                    Transform parentTransform = SpawnParent != null ? SpawnParent : this.transform;
                    GameObject gun = GameObject.Instantiate(gunPrefab, parentTransform);
                    gun.transform.localPosition = shipData.GunSlots[i].Locations[j];
                    // Only the yaw comes from the slot data; pitch and roll are reset to 0.
                    gun.transform.localEulerAngles = new Vector3(0, shipData.GunSlots[i].YRotation[j], 0);
                    Gun newGunScript = gun.GetComponent<Gun>();
                    newGunScript.SetRotationLimit(shipData.GunSlots[i].RotationLimit[j]);
                    // The hook runs for each gun before it is added to the Fireable's Guns list.
                    OnGunSpawned(newGunScript);
                    fireable.Guns.Add(newGunScript);
                }
                // Called once per slot, after all of its guns have been added.
                fireable.OnMyGunUpdated();
            }
        }
    }
    protected virtual void OnGunSpawned(Gun gun)
    {

    }
    /// <summary>
    /// Replaces every gun of one slot with instances of a new prefab, placed at the locations of
    /// the first GunSlot with that SlotType. A Fireable and a GunSlot with that SlotType must both
    /// exist: First throws when nothing matches, and a FindIndex result of -1 makes the indexing
    /// throw. Unlike InitializeShip, this path calls neither OnGunSpawned nor OnMyGunUpdated.
    /// </summary>
    protected void SetGunForSlot(SlotType slot, GameObject gun) 
    {
        Fireable fireableWithSlot = GetComponents<Fireable>().First(x => x.SlotType == slot);
        int gunSlotIndex = Data.GunSlots.FindIndex(x => x.SlotType == slot);
        for (int j = 0; j < fireableWithSlot.Guns.Count;j++)
        {
            // Unity's Destroy is deferred to the end of the frame, so the old gun objects still
            // exist this frame but are already out of the Guns list.
            Destroy(fireableWithSlot.Guns[j].gameObject);
        }
        fireableWithSlot.Guns.Clear();
        for (int j = 0; j < Data.GunSlots[gunSlotIndex].Locations.Count; j++)
        {
            Transform parentTransform = SpawnParent != null ? SpawnParent : this.transform;
            GameObject newGun = GameObject.Instantiate(gun, parentTransform);
            newGun.transform.localPosition = Data.GunSlots[gunSlotIndex].Locations[j];
            newGun.transform.localEulerAngles = new Vector3(0, Data.GunSlots[gunSlotIndex].YRotation[j], 0);
            Gun newGunScript = newGun.GetComponent<Gun>();
            newGunScript.SetRotationLimit(Data.GunSlots[gunSlotIndex].RotationLimit[j]);
            fireableWithSlot.Guns.Add(newGunScript);
        }
    }
    protected virtual AudioClip SetSoundForSlot(SlotType slot) { return null; }
    /// <summary>
    /// The model is placed at the parent's origin with zero local rotation, and SetShipLayer is
    /// then given the chance to change its layer.
    /// </summary>
    protected virtual void InstantiateShip(GameObject ship) //instantiate ship
    {
        Transform parentTransform = SpawnParent != null ? SpawnParent : this.transform;
        GameObject instantiatedShip = GameObject.Instantiate(ship, parentTransform);
        instantiatedShip.transform.localPosition = Vector3.zero;
        instantiatedShip.transform.localEulerAngles = Vector3.zero;
        SetShipLayer(instantiatedShip);
    }
    protected virtual void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range) //stats for gun
    {
        damage = 1;
        fireRate = 1;
        range = 400;
    }
    protected virtual GameObject GetGunForSlot(SlotType slot, bool controllable) //gun prefab for slot
    {
        return null;
    }
    protected virtual ProjectileType GetProjectileForSlot(SlotType slot) { return ProjectileType.None; }

    protected virtual void SetShipLayer(GameObject go) { }
    protected virtual Fireable AddFireableComponent() //add guns to ship
    {
        return gameObject.AddComponent<Fireable>();
    }
    public virtual void Save()
    {
        Save(ShipID);
    }
    /// <summary>
    /// A null shipStats saves the current ShipStats. OnShipStatsChanged fires after every save,
    /// even when Id differs from ShipID.
    /// </summary>
    public virtual void Save(string Id, ShipStats shipStats = null) //upgrades are in savings
    {
        if (shipStats == null)
            shipStats = ShipStats;

        SecurePlayerPrefs.SetString(Id + "_Stats", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(shipStats));
        ShipStatsChanged();
    }
    public virtual void Load()
    {
        Load(ShipID);
    }
    public virtual void Load(string Id)
    {
        // A missing key reads as an empty string and is passed to the deserializer.
        ShipStats = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(Id + "_Stats", string.Empty));
        if (ShipStats == null)
        {
            // When deserialization yields null, fresh default stats are used. Unlocked is set from
            // the data asset only when Data is a PlayerShipData; otherwise it keeps the default
            // ShipStats value.
            ShipStats = CreateDefaultShipsStats();
            PlayerShipData playerData = Data as PlayerShipData;
            if (playerData != null)
            {
                ShipStats.Unlocked = !playerData.Locked;
            }
        }
    }
    public virtual void ShipStatsChanged()
    {
        if (OnShipStatsChanged != null)
        {
            OnShipStatsChanged();
        }
    }
    /// <summary>
    /// Builds one UpgradeSlotInfo per name in UpgradeSlotType and casts the loop index to the enum,
    /// so the enum values are assumed to run 0..n-1. With 4 names the slots get types 0, 1, 2 and
    /// 3. fullyUpgraded sets each Level to 5; otherwise Level keeps its default.
    /// </summary>
    public static ShipStats CreateDefaultShipsStats(bool fullyUpgraded = false)
    {
        ShipStats shipStats = new ShipStats();
        string[] Types = System.Enum.GetNames(typeof(UpgradeSlotType));
        for (int i = 0; i < Types.Length; i++)
        {
            UpgradeSlotInfo slotType = new UpgradeSlotInfo();
            slotType.SlotType = (UpgradeSlotType)i;
            if (fullyUpgraded)
            {
                slotType.Level = 5;
            }
            shipStats.Upgrades.Add(slotType);
        }

        return shipStats;
    }
    protected virtual void SpawnFlag()
    {
        // GetComponentInChildren also checks this object itself; the result is kept in flagSpawner
        // even when it is null.
        flagSpawner = GetComponentInChildren<FlagSpawner>();
        if (flagSpawner != null)
        {
            flagSpawner.SpawnFlag();
        }
    }
}
