/*
 * Serializable holder of a minimum, maximum and commander boost value.
 */
using UnityEngine;

[System.Serializable]
public class Range {

	public float CommanderBoost;
	public float Max;
	public float Min;

}
