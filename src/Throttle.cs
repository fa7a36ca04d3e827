/*
 * Behavior tree action that makes an aircraft accelerate toward a shared target and slow down
 * within DistanceToDeAccelerate, unless ForceThrottle is set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("WarShip/AirCraft/Movement")]
public class Throttle : Action {

	public SharedTransform Target;
	public float DistanceToDeAccelerate;
	public SharedBool ForceThrottle;
	AirCraftController craft;
	public override void OnAwake ()
	{
		craft = gameObject.GetComponent<AirCraftController>();
	}

	public override TaskStatus OnUpdate ()
	{
		if (Target.Value == null) {
			return TaskStatus.Failure;
		}

		Vector3 vector = Target.Value.position - transform.position;

		// Squared lengths are compared: at distance 30 with a threshold of 40, 900 < 1600, so the
		// craft slows.
		if (!ForceThrottle.Value && vector.sqrMagnitude < DistanceToDeAccelerate*DistanceToDeAccelerate) {
			craft.DeAccelerate();
		}
		else{
			craft.Accelerate();
		}

		return TaskStatus.Running;
	}
}
