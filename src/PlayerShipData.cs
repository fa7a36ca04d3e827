/*
 * Asset describing a purchasable ship. It holds price and unlock flags, an in-app product id, shop
 * camera settings, upgrade level bounds and commander values for each stat, gun modifiers per
 * slot, and upgrade costs. GetUpgradeLevel maps an upgrade slot to its min or max level, and
 * GetGunModifiers finds the modifier for a gun slot type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.IAP.UI;

[Serializable]
[CreateAssetMenu(fileName = "PlayerShipData", menuName = "Warships/PlayerShipData", order = 1)]
public class PlayerShipData : ShipDataObject
{
    [Serializable]
    public class UpgradeInfo
   {
        /// <summary>
        /// Each entry pairs an upgrade slot with the currencies and amounts it costs.
        /// </summary>
        public UpgradeSlotType UpgradeSlot;
        public UpgradeCurrency[] UpgradeCurrencys; 
    }

    [Serializable]
    public class UpgradeCurrency
    {
        public int Currency;
        public CurrencyType CurrencyType = CurrencyType.SoftCurrency;
    }

    [Header("Item Info")]
    public int SoftCurrency;
    public int HardCurrency;
    public bool Locked = true;
    public bool IAPOnly = false;
    public bool DailyRewards = false;
    public string DailyRewardText; 
    public float RewardMultiplier = 1;
    /// <summary>
    /// Upper bound of the inspector ranges on the level fields below.
    /// </summary>
    public const float MAX_RANGE = 1.2f;

    [IAPProductsName]
    public string IAPId;

    public CameraSetting ShopCameraSettings;
    [Header("Ship Stats")]
    [Range(0.0f, MAX_RANGE)]
    public float PrimaryGunLvlMin;
    [Range(0.0f, MAX_RANGE)]
    public float PrimaryGunLvlMax;
    public float CommanderPrimaryDamage;
    [Space]
    [Range(0.0f, MAX_RANGE)]
    public float AutomaticGunLvlMin;
    [Range(0.0f, MAX_RANGE)]
    public float AutomaticGunLvlMax;
    public float CommanderAutomaticDamage;
    [Space]
    [Range(0.0f, MAX_RANGE)]
    public float ArmorLvlMin;
    [Range(0.0f, MAX_RANGE)]
    public float ArmorLvlMax;
    public float CommanderArmor;
    [Space]
    [Range(0.0f, MAX_RANGE)]
    public float SpeedLvlMin;
    [Range(0.0f, MAX_RANGE)]
    public float SpeedLvlMax;
    public float CommanderSpeed;
    [Space]
    public GunSlotTypeModifier[] GunModifiers;
    [Space]
    public UpgradeInfo[] UpgradeItems;

    /// <summary>
    /// getMax selects the Max field instead of Min, and slots not listed here return 0.
    /// </summary>
    public float GetUpgradeLevel(UpgradeSlotType slot, bool getMax = false)
    {
        switch (slot)
        {
            case UpgradeSlotType.PrimairyGun:
                if (getMax) return PrimaryGunLvlMax;
                return PrimaryGunLvlMin;
            case UpgradeSlotType.SecondaryGun:
                if (getMax) return AutomaticGunLvlMax;
                return AutomaticGunLvlMin;
            case UpgradeSlotType.Armor:
                if (getMax) return ArmorLvlMax;
                return ArmorLvlMin;
            case UpgradeSlotType.Speed:
                if (getMax) return SpeedLvlMax;
                return SpeedLvlMin;
            default:
                return 0;
        }
    }

    public GunSlotTypeModifier GetGunModifiers(SlotType slotType)
    {
        // When there are duplicates, the first modifier with a matching SlotType wins.
        var go = Array.Find(GunModifiers, a => a.SlotType == slotType);
        if (go == null)
        {
            // A missing entry yields a fresh default modifier, so callers never receive null.
            return new GunSlotTypeModifier();
        }

        return go;
    }
}
