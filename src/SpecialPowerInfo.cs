/*
 * Serializable pairing of a special power type with an amount.
 */
using UnityEngine;

[System.Serializable]
public class SpecialPowerInfo
{
    public SpecialType SpecialType;
    public int Ammount;
}
