/*
 * Per-slot-type multipliers for damage, range and fire rate, editable from 0 to 1.2, each
 * defaulting to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class GunSlotTypeModifier
{
    public SlotType SlotType;
    [Space]
    [Range(0, 1.2f)]
    public float Damage = 1;
    [Space]
    [Range(0, 1.2f)]
    public float Range = 1;
    [Space]
    [Range(0, 1.2f)]
    public float FireRate = 1;

}
