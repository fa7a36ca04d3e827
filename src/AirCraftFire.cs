/*
 * Behavior Designer action that fires the object's IFireLoad at the shared target, succeeding on
 * each update, or failing when no such component was found on awake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("WarShip/AirCraft/Weaponry")]
public class AirCraftFire : Action
{
    IFireLoad fl;
    public SharedTransform Target;

    public override void OnAwake()
    {
        fl = gameObject.GetComponent<IFireLoad>();
    }

    public override TaskStatus OnUpdate()
    {
        if (fl != null)
        {
            fl.Use(Target.Value);
            return TaskStatus.Success;
        }
        else
            return TaskStatus.Failure;
    }
}
