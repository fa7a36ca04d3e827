/*
 * Sends the event named by Event to every behavior tree the BehaviorManager runs when this
 * object's Health raises OnDeath; it is subscribed only while enabled.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class NotifyEntityDeath : MonoBehaviour {

	public string Event = "OnPlayerDeath";

	void OnEnable()
	{
		Health health = GetComponent<Health>();

		if (health != null)
			health.OnDeath += Notify;
	}

	void OnDisable()
	{
		Health health = GetComponent<Health>();

		if (health != null)
			health.OnDeath -= Notify;
	}

	void Notify()
	{
		foreach (BehaviorManager.BehaviorTree tree in BehaviorManager.instance.BehaviorTrees)
		{
			tree.behavior.SendEvent(Event);
		}
	}
}
