/*
 * Friendly ship that registers as an ally on Start, spawns the model named by its TankType and
 * sets it to the Ally layer.
 */
using UnityEngine;
using UnityEngine.AI;
using Pathfinding;
using BehaviorDesigner.Runtime;
using WelbeVel;
using DG.Tweening;
using WelbeVel.Utility;

public class AllyShip : Enemy
{
    protected override void Start()
    {
        EventManager.RegisterAlly(transform);
        SpawnShip(TankType.ToString());
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Ally"));
    }
}
