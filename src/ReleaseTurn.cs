/*
 * Behaviour tree action that tells the aircraft controller to head forward and succeeds in the
 * same update; the controller is cached once on awake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner;

[TaskCategory("WarShip/AirCraft/Movement")]
public class ReleaseTurn : Action
{
AirCraftController craft;
    public override void OnAwake()
    {
        craft    = gameObject.GetComponent<AirCraftController>();

    }

    public override TaskStatus OnUpdate()
    {

        craft.HeadForward();
        return TaskStatus.Success;
    }

}
