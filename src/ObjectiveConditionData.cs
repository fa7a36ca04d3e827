/*
 * Serializable inspector data for one objective condition: a ConditionType plus target groups and
 * counts, a destination, a time limit, a spawner tag and objects to enable.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveConditionData
{
	[SerializeField]
	public ConditionType ConditionType;

	public MissionDestructibles[] Destructibles;
	public uint RequiredTargets;
	public uint[] GroupRequiredTargets;
	public bool UseSeperateRequiredTargets;
	public Transform Destination;
	public float TimeLimit;
	public bool SuccessOnZero;
	public string SpawnerTag;
	public int GlobalIndex;
	public GameObject[] EnableGameObjects;
	public string ObjectiveDescriptionKey;
}
