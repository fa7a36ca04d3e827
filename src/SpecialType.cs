/// <summary>
/// Special ability kinds, valued from zero in order; Airstrike is the default value.
/// </summary>
public enum SpecialType
{
	Airstrike,
	Flamethrower,
	Repair,
	Torpedo,
	Missile
}
