/*
 * Enums for difficulty levels, currency kinds and mission condition types; ConditionType is marked
 * Serializable.
 */
using System;
using UnityEngine;

public enum DifficultyType
{
	Normal,
	Hard,
	Veteran
}

public enum CurrencyType
{
	HardCurrency,
	SoftCurrency
}

[Serializable]
public enum ConditionType
{
	DestroyTargets,
	ReachDestination,
	ProtectTargets,
	TimeLimit,
	SubscribeToGlobal,
	EnableGameObjects
}
