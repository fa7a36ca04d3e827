/// <summary>
/// Tank classes; EndlessManager picks enemy types from these. LightTank is the default value.
/// </summary>
public enum TankType
{
	LightTank,
	MediumTank,
	HeavyTank,
	TankDestroyer
}
