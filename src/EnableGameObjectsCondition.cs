/*
 * Mission condition that switches on a set of game objects when it begins and succeeds when the
 * mission raises the clear event for this condition type.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableGameObjectsCondition : ObjectiveCondition
{
	GameObject[] enableGameObjects;
	public readonly string ObjectiveDescriptionKey;

	public EnableGameObjectsCondition(GameObject[] _enableGameObjects, string objectiveDescriptionKey)
	{
		enableGameObjects = _enableGameObjects;
		ObjectiveDescriptionKey = objectiveDescriptionKey;
	}
	
	public override void Begin()
	{
		base.Begin ();
		
		for (int i = 0; i < enableGameObjects.Length; i++)
		{
			enableGameObjects[i].SetActive(true);
		}
		
		// Subscribed only while active; Stop removes the handler so a later clear event does not
		// reach a stopped condition.
		MissionEvents.OnClearEnableGameObjectsCondition += OnClearEnableGameObjectsCondition;
	}
	
	public override void Stop()
	{
		base.Stop ();
		
		MissionEvents.OnClearEnableGameObjectsCondition -= OnClearEnableGameObjectsCondition;
	}

	void OnClearEnableGameObjectsCondition()
	{
		ConditionSuccess();
	}

	public override List<string> GetPrefixes()
	{
		return new List<string> { ObjectiveDescriptionKey };
	}
	
	public override List<string> GetSuffix()
	{
		// One empty suffix pairs with the single prefix, since this condition shows no count.
		return new List<string> { "" };
	}
}
