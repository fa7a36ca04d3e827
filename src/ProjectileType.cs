/// <summary>
/// Projectile kinds; NaN is 0 and None is 1, so the default value is NaN, not None.
/// </summary>
public enum ProjectileType
{
	NaN,
	None,
	MachineGun,
	FlakCannon,
	HomingMissile,
	Flamethrower
}
