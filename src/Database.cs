/*
 * Holds the game's catalogue as serialized lists on one shared instance and hands out entries by
 * ID, enum type, name or index. Each gun, tank, enemy, projectile, pickup and flag lookup passes
 * the found entry to its Init method. That method loads any unset asset reference from the entry's
 * stored path and keeps it on the entry, so later lookups reuse it. Lookups by key that find
 * nothing log an error and return null. Missions and commanders are returned as stored, with no
 * loading.
 */
using System;
using System.Collections.Generic;

public class Database : WelbeVel.Singleton<Database>
{
    /// <summary>
    /// Each entry pairs a resource path with the field that caches the asset loaded from it. An
    /// empty path means that field is never loaded.
    /// </summary>
    [Serializable]
    public class Projectile
    {
        public ProjectileType Type;
        /// <summary>
        /// InitProjectile loads Shell from Path and HitEffect from HitEffectPath.
        /// </summary>
        public string Path = string.Empty;
        public UnityEngine.GameObject Shell;
        public string HitEffectPath = string.Empty;
        public UnityEngine.GameObject HitEffect;
    }

    [Serializable]
    public class Ship
    {
        public string ID;
        public string Path = string.Empty;
        public UnityEngine.GameObject Prefab;
        /// <summary>
        /// InitShip loads PlaceHolder from this path the same way it loads Prefab from Path.
        /// </summary>
        public string PlaceholderPath = string.Empty;
        public UnityEngine.GameObject PlaceHolder;
        public bool ShopItem;
        public FactionType FactionType;
    }

    [Serializable]
    public class Tank
    {
        public string ID;
        public string Path = string.Empty;
        public UnityEngine.GameObject Prefab;
        public bool ShopItem;
        public TankType TankType;
    }

    [Serializable]
    public class Enemy
    {
        public TankType Type;
        public string Path = string.Empty;
        public UnityEngine.GameObject Prefab;
    }

    [Serializable]
    public class Gun
    {
        public string ID;
        public string Path = string.Empty;
        public UnityEngine.GameObject Prefab;
    }

    [Serializable]
    public class Pickup
    {
        public PickupType Type;
        public string Path = string.Empty;
        public UnityEngine.GameObject Prefab;
    }

    [Serializable]
    public class Flag
    {
        public string ID;
        /// <summary>
        /// InitFlag loads Icon as a Sprite from Path and Texture from Path2.
        /// </summary>
        public string Path = string.Empty;
        public UnityEngine.Sprite Icon;
        public FlagCategory FlagCat;
        public string Path2 = string.Empty;
        public UnityEngine.Texture Texture;
    }

    /// <summary>
    /// Lookups use List.Find, which returns the first match, so an entry with a duplicate ID or
    /// type is never returned.
    /// </summary>
    public List<Projectile> Projectiles = new List<Projectile>();
    public List<Tank> Tanks = new List<Tank>();
    public List<Enemy> Enemies = new List<Enemy>();
    public List<Gun> Guns = new List<Gun>();
    public List<Pickup> Pickups = new List<Pickup>();
    public List<Flag> Flags = new List<Flag>();
    public List<CommanderDataObject> Commanders = new List<CommanderDataObject>();
    public List<MissionDataObject> Missions = new List<MissionDataObject>();
    public List<SpecialMissionDataObject> SpecialMissions = new List<SpecialMissionDataObject>();

    /// <summary>
    /// Level numbers are 1-based: level 1 reads index 0, and level 0 or below is clamped to index
    /// 0. A level past the list end throws ArgumentOutOfRangeException.
    /// </summary>
    public MissionDataObject GetMission(int level)
    {
        return Missions[UnityEngine.Mathf.Max(level - 1, 0)];
    }

    public SpecialMissionDataObject GetSpecialMission(int level)
    {
        return SpecialMissions[UnityEngine.Mathf.Max(level - 1, 0)];
    }

    public CommanderDataObject GetCommander(string Name)
    {
        // Commanders are matched on their Unity object name, not on an ID field.
        var obj = Commanders.Find(x => x.name == Name);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Commander!");
        return obj;
    }

    public Gun GetGun(string ID)
    {
        var obj = Guns.Find(x => x.ID == ID);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Gun!");
        else
            InitGun(obj);
        return obj;
    }

    public Tank GetTank(string ID)
    {
        var obj = Tanks.Find(x => x.ID == ID);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Ship: "+ID);
        else
            InitTank(obj);
        return obj;
    }

    public Tank GetTank(int index)
    {
        // Indexes directly, so an out-of-range index throws rather than logging. The null check
        // only catches a null slot in the list.
        var obj = Tanks[index];
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Ship!");
        else
            InitTank(obj);
        return obj;
    }

    public PlayerShipData GetTankData(int index)
    {
        // Goes through GetTank so the prefab is loaded first. It then reads ShipData from the
        // prefab's ShipObject and casts it to PlayerShipData.
        return (PlayerShipData)GetTank(index).Prefab.GetComponent<ShipObject>().ShipData;
    }

    public Enemy GetEnemy(TankType type)
    {
        var obj = Enemies.Find(x => x.Type == type);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Enemy!");
        else
            InitEnemy(obj);
        return obj;
    }

    public Projectile GetProjectile(ProjectileType type)
    {
        var obj = Projectiles.Find(x => x.Type == type);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Projectile!");
        else
            InitProjectile(obj);
        return obj;
    }

    public Pickup GetPickup(PickupType type)
    {
        var obj = Pickups.Find(x => x.Type == type);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Pickup!");
        else
            InitPickup(obj);
        return obj;
    }

    public Flag GetFlag(string ID)
    {
        var obj = Flags.Find(x => x.ID == ID);
        if (obj == null)
            UnityEngine.Debug.LogError("Unable to find Flag!");
        else
            InitFlag(obj);
        return obj;
    }

    private void InitGun(Gun obj)
    {
        // Loads only when nothing is assigned and a path is set. An asset assigned in the
        // inspector is kept, and later calls reuse the loaded one.
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty); 
    }

    private void InitShip(Ship obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty);
        if (obj.PlaceHolder == null && !string.IsNullOrEmpty(obj.PlaceholderPath))
            obj.PlaceHolder = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.PlaceholderPath, string.Empty);
    }

    private void InitTank(Tank obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty);
    }

    private void InitEnemy(Enemy obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty);
    }

    private void InitProjectile(Projectile obj)
    {
        if (obj.Shell == null && !string.IsNullOrEmpty(obj.Path))
            obj.Shell = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty);
        if (obj.HitEffect == null && !string.IsNullOrEmpty(obj.HitEffectPath))
            obj.HitEffect = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.HitEffectPath, string.Empty);
    }

    private void InitPickup(Pickup obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.GameObject>(obj.Path, string.Empty);
    }

    private void InitFlag(Flag obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.Sprite>(obj.Path, obj.Path);
        if (obj.Texture == null && !string.IsNullOrEmpty(obj.Path2))
            obj.Texture = WelbeVel.Utility.UtilityFunctions.GetAsset<UnityEngine.Texture>(obj.Path2, string.Empty);
    }
}
