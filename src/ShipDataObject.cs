/*
 * Asset that holds a ship's UI name, flag and vertical offset, plus its gun slots; each GunSlot
 * holds positions, Y rotations, rotation limits and the gun names it can be upgraded to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ShipDataObject : ScriptableObject
{
    [Header("UI")]
    public string UIFriendlyName;
    public Sprite UIFlag;
    public float yOffset;

    [Serializable]
    public class GunSlot
    {
        public SlotType SlotType;
        public List<Vector3> Locations = new List<Vector3>();
        public string[] UpgradeGunNames;
        public bool Controllable;
        public List<float> YRotation = new List<float>();
        public List<Vector2> RotationLimit = new List<Vector2>();
    }

    [Space]
    [Header("Guns")]
    public List<GunSlot> GunSlots = new List<GunSlot>();
}
