/*
 * Serializable per-ship record of unlock state and upgrades; GetUpgrade returns the first upgrade
 * whose SlotType matches, or null when none does or the list is null.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ShipStats
{
    public bool Unlocked;
    public List<UpgradeSlotInfo> Upgrades = new List<UpgradeSlotInfo>();

    public UpgradeSlotInfo GetUpgrade(UpgradeSlotType slotType)
    {
        if (Upgrades == null)
        {
            return null;
        }
        return Upgrades.Find(x => x.SlotType == slotType);
    }
}
