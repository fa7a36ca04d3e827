/// <summary>
/// Kinds of pickup, valued from zero in declaration order; Gold is the default value.
/// </summary>
public enum PickupType
{
	Gold,
	Cash,
	Repair,
	Airstrike,
	Flamethrower,
	Torpedo,
	Missile,
	Speed,
	DamageIncrease
}
