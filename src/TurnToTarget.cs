/*
 * Behavior tree action that steers an aircraft toward a shared target. While the target is more
 * than 10 degrees off the heading, the action turns left or right; otherwise it heads straight.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("WarShip/AirCraft/Movement")]
public class TurnToTarget : Action {

	public SharedTransform Target;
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

		float angle = Vector3.Angle(gameObject.transform.forward, Target.Value.position - transform.position);

		// determine if clockwise or counterclockwise based on cross product.
		Vector3 rotDir = Vector3.Cross(gameObject.transform.forward, Target.Value.position - transform.position);

		if(angle > 10){
			if(rotDir.y < 0){
				craft.TurnLeft();
			}else {
				craft.TurnRight();
			}
		}

		else{
			craft.HeadForward();
		}

        return TaskStatus.Running;
	}
}
