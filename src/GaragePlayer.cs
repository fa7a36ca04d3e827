/*
 * Shows a ship in the garage and highlights the part tied to an upgrade slot by swapping renderer
 * materials. SpawnShip clears the cached highlight materials and records the new ship's default
 * materials from ShipInfo and the first gun barrel. The lazy properties build highlight copies
 * that keep each default's _MainTex but use selectedShader or LockedShader. CreateNewSet picks the
 * highlighted or default set for a slot and resets timer. Update then pulses the _blend value of
 * each highlight material that has been built.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

public class GaragePlayer : CharacterShip {
    public override bool IsPlayerController
    {
        get
        {
            return true;
        }
    }

    public Shader selectedShader;
    public Shader LockedShader;

    /// <summary>
    /// Static, so it is shared by every GaragePlayer and is not cleared by SpawnShip. Its texture
    /// comes from the DefaultGunMaterial of the first instance that reads SeletedGunMaterial.
    /// </summary>
    protected static Material _seletedGunMaterial;

    /// <summary>
    /// These highlight arrays are null until first read. SpawnShip sets them back to null so the
    /// next read rebuilds them from the new ship's defaults.
    /// </summary>
    protected Material[] _shiptMaterial;
    protected Material[] _defaultShipMaterial;
    protected Material[] _tracksMaterial;
    protected Material[] _defaultTrackMaterial;
    protected Material[] _LockedShaderMaterial;

    protected Material[] _defaultGunMaterial; 
    public Material DefaultGunMaterial;

    protected List<GameObject> _SelectedGuns = new List<GameObject>();
    protected List<GameObject> _DisabledGuns = new List<GameObject>();

    private bool fetchGunMaterial = true;

    public PlayerShipData PlayerShipData {
        get;
        protected set;
    }

    /// <summary>
    /// Built once, on first read, from selectedShader and the _MainTex of DefaultGunMaterial. Both
    /// must be assigned at that time.
    /// </summary>
    protected Material SeletedGunMaterial
    {
        get
        {
            if (_seletedGunMaterial == null)
            {
                _seletedGunMaterial = new Material(selectedShader);
                _seletedGunMaterial.SetTexture("_MainTex", DefaultGunMaterial.GetTexture("_MainTex"));
            }
            return _seletedGunMaterial;
        }
    }

    /// <summary>
    /// Builds one highlight material for each default ship material, at the same index. For
    /// example, three shared materials give three new ones. Needs _defaultShipMaterial, which
    /// SpawnShip sets only when ShipInfo is found.
    /// </summary>
    protected Material[] ShipSeletedMaterial
    {
        get
        {
            if (_shiptMaterial == null)
            {
                _shiptMaterial = new Material[_defaultShipMaterial.Length];
                for (int i = 0; i < _shiptMaterial.Length; i++)
                {
                    _shiptMaterial[i] = new Material(selectedShader);
                    _shiptMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _shiptMaterial;
        }
    }

    /// <summary>
    /// Same as the ship version, but for tracks. Needs _defaultTrackMaterial, which SpawnShip sets
    /// only when ShipInfo has at least one track.
    /// </summary>
    protected Material[] TracksSelectedMaterial
    {
        get
        {
            if (_tracksMaterial == null)
            {
                _tracksMaterial = new Material[_defaultTrackMaterial.Length];
                for (int i = 0; i < _tracksMaterial.Length; i++)
                {
                    _tracksMaterial[i] = new Material(selectedShader);
                    _tracksMaterial[i].SetTexture("_MainTex", _defaultTrackMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _tracksMaterial;
        }
    }

    /// <summary>
    /// Sized and textured from the default ship materials, but built with LockedShader.
    /// </summary>
    protected Material[] LockedShaderMaterial
    {
        get
        {
            if (_LockedShaderMaterial == null)
            {
                _LockedShaderMaterial = new Material[_defaultShipMaterial.Length];
                for (int i = 0; i < _LockedShaderMaterial.Length; i++)
                {
                    _LockedShaderMaterial[i] = new Material(LockedShader);
                    _LockedShaderMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _LockedShaderMaterial;
        }
    }

    /// <summary>
    /// ShipData is read before the base call. The cast is direct, so data of another type throws;
    /// the error log covers only null data. The flag is spawned after PlayerShipData is set.
    /// </summary>
    protected override void InitializeShip(ShipObject obj)
    {
        var shipData = obj.ShipData;
        base.InitializeShip(obj);
        PlayerShipData = (PlayerShipData)shipData;
        if (PlayerShipData == null)
        {
            Debug.LogError("Player " + ShipID + " ship does not have PlayerShipData:");
        }
        
        SpawnFlag();
    }

    /// <summary>
    /// Disables flag physics only when the base call left a flagSpawner.
    /// </summary>
    protected override void SpawnFlag()
    {
        base.SpawnFlag();
        if (flagSpawner != null)
        {
            flagSpawner.DisableFlagPhysics();
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected ShipInfo shipInfo;

    /// <summary>
    /// Caches are cleared before the base spawn, and defaults are read after it, because ShipInfo
    /// and the guns belong to the newly spawned ship. Track defaults come from the first track
    /// only. With no tracks, the previous value is kept. Gun defaults are null when no barrel has a
    /// MeshRenderer.
    /// </summary>
    public override void SpawnShip(string ID) {
        fetchGunMaterial = true;
        _shiptMaterial = _tracksMaterial = _LockedShaderMaterial = null;
        base.SpawnShip(ID);
        shipInfo = GetComponentInChildren<ShipInfo>();
        if (shipInfo != null) {
            _defaultShipMaterial = shipInfo.MeshRenderer.sharedMaterials;
            if (shipInfo.Tracks.Length > 0 )
                _defaultTrackMaterial = shipInfo.Tracks[0].sharedMaterials;
        }
        _defaultGunMaterial = GetGunMaterials();
    }

    /// <summary>
    /// Maps level onto the upgrade gun list as round(level / 5 * count - 1), then clamps it. With 3
    /// names, level 5 gives index 2, level 2 gives round(0.2) = 0, and level 0 gives -1, clamped to
    /// 0.
    /// </summary>
    protected virtual GameObject GetGunForSlot(SlotType slot, bool controllable, int level) {
        var gunSlot = Data.GunSlots.Find(x => x.SlotType == slot);
        var index = Mathf.RoundToInt((float)level / 5 * gunSlot.UpgradeGunNames.Length -1);
        index = Mathf.Clamp(index, 0, gunSlot.UpgradeGunNames.Length - 1);
        return Singleton<Database>.Instance.GetGun(gunSlot.UpgradeGunNames[index]).Prefab;
    }
    /// <summary>
    /// Controllable guns take the primary upgrade level, and the others take the secondary level.
    /// That level is then passed to the three-argument overload.
    /// </summary>
    protected override GameObject GetGunForSlot(SlotType slot, bool controllable) {
        UpgradeSlotInfo upgrade = ShipStats.Upgrades.Find(x => x.SlotType == (controllable ? UpgradeSlotType.PrimairyGun : UpgradeSlotType.SecondaryGun));
        return GetGunForSlot(slot, controllable, upgrade.Level);
    }

    /// <summary>
    /// Replaces each gun at its list index. The new prefab is instantiated, parented to the
    /// fireable, and given the old gun's position and rotation. Then the old gun is destroyed and
    /// the new Gun is stored in the same slot.
    /// </summary>
    protected void CreateNewGunSet(Fireable fireables, UpgradeSlotType slot, int level, bool selected) {
        for (var i = 0; i < fireables.Guns.Count; i++) {
            var default_gun = fireables.Guns[i];
            var go = Instantiate(GetGunForSlot(fireables.SlotType, fireables.Controllable, level));
            var new_gun = go.GetComponent<Gun>();
            go.transform.parent = fireables.transform;
            go.transform.position = default_gun.transform.position;
            go.transform.rotation = default_gun.transform.rotation;
            Destroy(default_gun.gameObject);
            fireables.Guns[i] = new_gun;
        }
    }

    /// <summary>
    /// Fills every sub-material slot of each renderer with the same material, keeping each
    /// renderer's slot count.
    /// </summary>
    protected void SetGunShader(Gun gun, Material mat) {
        var renderers = gun.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            var materials = new Material[renderer.sharedMaterials.Length];
            for (int j = 0; j < materials.Length; j++)
            {
                materials[j] = mat;
            }
            renderer.sharedMaterials = materials;
        }
    }

    /// <summary>
    /// For primary guns, selection builds an array as long as the default gun materials, with the
    /// shared highlight in every slot. For secondary guns, the non-controllable fireables are
    /// rebuilt at the given level. Armor and Speed swap the ship or track materials. Resetting
    /// timer restarts the pulse at its peak, because cos(0) = 1 gives a blend of 0.5.
    /// </summary>
    public void CreateNewSet(UpgradeSlotType slot, int level, bool selected) {
        switch (slot) {
            case UpgradeSlotType.PrimairyGun:
                SetGunShader(selected && _defaultGunMaterial != null ? System.Array.ConvertAll(_defaultGunMaterial, m => SeletedGunMaterial) : _defaultGunMaterial);
                break;
            case UpgradeSlotType.SecondaryGun:
                foreach (var fireable in GetComponents<Fireable>()) {
                    if (!fireable.Controllable) CreateNewGunSet(fireable, slot, level, selected);
                }
                break;
            case UpgradeSlotType.Armor:
                SetShipShader(selected ? ShipSeletedMaterial : _defaultShipMaterial);
                break;
            case UpgradeSlotType.Speed:
                SetTracksShader(selected ? TracksSelectedMaterial : _defaultTrackMaterial);
                break;
        }
        timer = 0;
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    /// <summary>
    /// Restores gun materials only. Ship and track materials are left as they are.
    /// </summary>
    public void ResetAllMaterials() {
        SetGunShader(_defaultGunMaterial);
    }

    /// <summary>
    /// Does nothing when ShipInfo or the material array is missing.
    /// </summary>
    protected void SetShipShader(Material[] mat) {
        if (shipInfo == null || mat == null) return;
        if (shipInfo.MeshRenderer.sharedMaterials != mat)
            shipInfo.MeshRenderer.sharedMaterials = mat;
    }

    /// <summary>
    /// Applies the array to each barrel's own MeshRenderer and to every MeshRenderer under the
    /// barrel. Does nothing when mat is null, which happens when no default gun materials were
    /// found.
    /// </summary>
    protected void SetGunShader(Material[] mat) {
        if (mat == null) return;
        foreach (var f in Fireables) {
            foreach (var g in f.Guns) {
                if (g.Barrel != null)
                {
                    var mr = g.Barrel.GetComponent<MeshRenderer>();
                    if (mr) mr.sharedMaterials = mat;
                    var children = g.Barrel.GetComponentsInChildren<MeshRenderer>();
                    if (children != null)
                    {
                        foreach (var child in children)
                        {
                            child.sharedMaterials = mat;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the shared materials of the first barrel with a MeshRenderer, in Fireables order.
    /// Returns null when there is none.
    /// </summary>
    protected Material[] GetGunMaterials()
    {
        foreach (var f in Fireables)
        {
            foreach (var g in f.Guns)
            {
                if (g.Barrel != null)
                {
                    var mr = g.Barrel.GetComponent<MeshRenderer>();
                    if (mr) return mr.sharedMaterials;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every track gets the same material array.
    /// </summary>
    protected void SetTracksShader(Material[] mat) {
        if (shipInfo == null || mat == null) return;
        
        for (int i = 0; i < shipInfo.Tracks.Length; i++) {
            if (shipInfo.Tracks[i].sharedMaterials != mat)
                shipInfo.Tracks[i].sharedMaterials = mat;
        }
    }

    public override void ShipStatsChanged() {
        base.ShipStatsChanged();
    }

    /// <summary>
    /// Seconds since the last CreateNewSet. It drives the highlight pulse.
    /// </summary>
    protected float timer = 0;
    /// <summary>
    /// Blend is (cos(2t) + 1) / 2 * 0.5, so it ranges from 0 to 0.5 with a period of π seconds. It
    /// is 0.5 at t = 0 and 0 at about t = 1.57. Locked materials are not animated.
    /// </summary>
    protected override void Update() {
        base.Update();
        timer += Time.deltaTime;
        if (_seletedGunMaterial != null)
            _seletedGunMaterial.SetFloat("_blend", (Mathf.Cos(timer * 2) + 1) / 2 * 0.5f);
        if (_shiptMaterial != null) foreach (var m in _shiptMaterial) m.SetFloat("_blend", (Mathf.Cos(timer * 2) + 1) / 2 * 0.5f);
        if (_tracksMaterial != null) foreach (var m in _tracksMaterial) m.SetFloat("_blend", (Mathf.Cos(timer * 2) + 1) / 2 * 0.5f);

    }
}
