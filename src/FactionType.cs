/*
 * Enums for factions, including None and All, and flag categories.
 */
using UnityEngine;

public enum FactionType
{
	None,
	All,
	Allies,
	Axis
}

public enum FlagCategory
{
	National,
	Special,
	Default
}
