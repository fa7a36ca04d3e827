/*
 * Defines a commander asset with a name, avatars, rank, two prices and four bonus values in the
 * range 0..1. GetCommanderValue returns the bonus that matches an upgrade slot, and any other slot
 * gets 0. The Range attributes limit the values only in the Inspector. Locked defaults to true.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Warships/Commander", fileName = "Commander", order = 1)]
public class CommanderDataObject : ScriptableObject
{
    [Header("Commander Info")]
    public string Name;
    public Sprite Avatar;
    public Sprite AvatarBW;
    public int Rank;
    [Header("Currency")]
    public int SoftCurrency;
    public int HardCurrency;
    [Header("Stats")]
    [Range(0,1)] public float PrimaryGun;
    [Range(0,1)] public float AutomaticGun;
    [Range(0,1)] public float Armor;
    [Range(0,1)] public float Speed;
    public bool Locked = true;

    public float GetCommanderValue(UpgradeSlotType upgradeSlot)
    {
        switch (upgradeSlot)
        {
            case UpgradeSlotType.PrimairyGun:
                return PrimaryGun;          
            case UpgradeSlotType.SecondaryGun:
                return AutomaticGun;           
            case UpgradeSlotType.Armor:
                return Armor;            
            case UpgradeSlotType.Speed:
                return Speed;
        }
        return 0;
    }
}
