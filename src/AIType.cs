/// <summary>
/// Enums for aircraft banking direction and the kinds of AI behaviour.
/// </summary>
internal enum BankDirection
{
	Left,
	Right,
	None
}

public enum AIType
{
	Standard,
	Invader,
	Patrol,
	Defender,
	Convoy,
	ConvoyDefence,
	Ambush,
	Endless
}
