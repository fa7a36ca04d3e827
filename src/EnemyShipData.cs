/*
 * Data asset, created from the Warships menu, holding an enemy's reward, weapon and base stats;
 * Enemy scales Health and Damage by difficulty.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "EnemyShipData", menuName = "Warships/EnemyShipData", order = 1)]
public class EnemyShipData : ShipDataObject
{
    [Header("Enemy Info")]
    public int DestructionReward;

    [Header("Damage")]
    public float Damage;
    public float FireRate;
    public float Range;
    
    [Header("Stats")]
    public float Health;
    public float Speed;

}
