/*
 * Convoy variant of the tank AI that spawns the ConvoyTruck ship whatever ID it is given, and puts
 * the ship on the Enemy layer alone.
 */
using WelbeVel;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using WelbeVel.Utility;

public class EnemyConvoy : EnemyTankAI {

    protected override void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Enemy"));
    }

    public override void SpawnShip(string ID)
    {
        base.SpawnShip("ConvoyTruck");
    }
}
