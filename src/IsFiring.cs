/*
 * Behavior Designer condition that succeeds while the agent's IFireLoad reports IsFiring, looked
 * up once on awake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("WarShip/AirCraft/Weaponry")]
public class IsFiring : Conditional
{
	private IFireLoad fl;

	public override void OnAwake()
	{
		fl = gameObject.GetComponent<IFireLoad>();
	}

	public override TaskStatus OnUpdate()
	{
		if (fl.IsFiring)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
