using System;

[Serializable]
public class GunInfo
{
    /// <summary>
    /// Damage range for the gun
    /// </summary>
    public Range Damage;
    /// <summary>
    /// Range here is both the field name and its type.
    /// </summary>
    public Range Range;
    public Range FireRate;
}
