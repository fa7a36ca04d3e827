/*
 * Reuses enemy tank AI for a friendly convoy: it registers as an ally, puts its model on the Ally
 * layer and always spawns the ConvoyTruck model.
 */
using UnityEngine;
using Pathfinding;
using WelbeVel;
using DG.Tweening;
using BehaviorDesigner.Runtime;
using WelbeVel.Utility;

public class AllyConvoy : EnemyTankAI
{
    protected override void InitializeShip(ShipObject obj)
    {
        base.InitializeShip(obj);
        shipData = obj.ShipData as EnemyShipData;
        if (shipData != null)
        {
            difficultyModifier = GetDifficultyModifier();
            setVehicleStats.PassVehicleSpeed(shipData.Speed);
            Health health = GetComponent<Health>();
            // Health scales by the difficulty modifier: 100 base health at 1.5 gives 150.
            health.StartHealth = shipData.Health * difficultyModifier;
            health.ResetHealth();
        }
    }

    public override void SpawnShip(string ID)
    {
        // The requested ID is ignored.
        base.SpawnShip("ConvoyTruck");
    }

    protected override void Register()
    {
        EventManager.RegisterAlly(transform);
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Ally"));
    }
}
