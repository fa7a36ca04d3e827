/*
 * Behavior tree action that tells the aircraft controller to head up and succeeds on the same
 * update.
 */
using UnityEngine;
using  BehaviorDesigner.Runtime.Tasks;

[TaskCategory("WarShip/AirCraft/Movement")]
public class TurnUp : Action
{
	AirCraftController craft;
	public override void OnAwake ()
	{
		craft = gameObject.GetComponent<AirCraftController>();
	}
	
	public override TaskStatus OnUpdate()
	{
		craft.HeadUp();
		return TaskStatus.Success;
	}
}
