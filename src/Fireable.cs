/*
 * Fires a unit's guns at a point or a target and splits its damage evenly over every barrel.
 * OnMyGunUpdated loads projectile data for ProjectileType and counts the fire positions across all
 * Guns. SetGunValues supplies damage, fire rate, range and the radius flag, and Attack uses both.
 * Guns whose data has a shell spawn one projectile per barrel; the others damage the target's
 * Health directly.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

public class Fireable : MonoBehaviour
{
	public SlotType SlotType;
	public ProjectileType ProjectileType;
	public bool Controllable;

	protected Database.Projectile gun;
	protected GameObject shell;
	protected float fireRate;
	protected float damage;
	protected float range;
	protected float damageIncrease;
	protected bool useDamageRadius;

	public List<Gun> Guns = new List<Gun>();

	private float lastAttackTime = float.NegativeInfinity;

	public AudioClip FireClip;

	private int barrelAmount = 0;

	public LayerMask FireLayer;

	protected virtual void Start()
	{
		OnMyGunUpdated();
	}

	public void OnMyGunUpdated()
	{
		if (ProjectileType == ProjectileType.NaN)
			return;

		gun = Database.Instance.GetProjectile(ProjectileType);

		if (gun == null)
			return;

		shell = gun.Shell;
		// The barrel count is rebuilt from zero on each update by summing the fire positions of
		// all guns.
		barrelAmount = 0;

		for (int i = 0; i < Guns.Count; i++)
		{
			for (int j = 0; j < Guns[i].FirePositions.Length; j++)
			{
				barrelAmount++;
			}
		}
	}

	public void SetGunValues(float d, float f, float r, bool useRadiusDamage)
	{
		damage = d;
		fireRate = f;
		range = r;

		useDamageRadius = useRadiusDamage;
	}

	protected void IncreaseDamage(float amount, float time)
	{
		damageIncrease = amount;
		// The reset is scheduled by name. A second boost before it fires replaces the amount, and
		// the earlier reset still clears it at its own time.
		Invoke("ResetDamage", time);
	}

	private void ResetDamage()
	{
		damageIncrease = 0;
	}

	protected virtual void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
	{
		if (ProjectileType != ProjectileType.NaN)
		{
			Attack(targetPosition, target, noSpread);
		}
	}

	public virtual void Attack(Vector3 targetPosition, Transform target = null, bool noSpread = false)
	{
		bool fired = false;
		// Example: damage 30 plus a boost of 10, over 2 guns with 2 fire positions each, gives 40
		// / 4 = 10 per barrel.
		var adjustedDamage = (damage + damageIncrease) / barrelAmount;

		for (int i = 0; i < Guns.Count; i++)
		{
			if (CanAttack(Guns[i]))
			{
				if (gun.Shell != null)
				{
					for (int j = 0; j < Guns[i].FirePositions.Length; j++)
					{
						var p = SpawnProjectile().GetComponent<Projectile>();

						p.transform.position = Guns[i].FirePositions[j].position;
						// The aim point is raised by one unit unless noSpread is set.
						p.SetProjectile(Guns[i].FirePositions[j], targetPosition + (noSpread ? Vector3.zero : Vector3.up * 1f), adjustedDamage, useDamageRadius, OnHitEnemy);

						fired = true;
					}
				}
				else
				{
					if (target != null)
					{
						var health = target.GetComponent<Health>();

						if (health != null)
						{
							health.Damage(adjustedDamage);
						}
						// Hit-scan shots play quietly here and leave fired false, so OnGunFired
						// and the louder sound below run only when projectiles are spawned.
						PlaySound(0.2f, UnityEngine.Random.Range(0.9f, 1.1f));
					}
				}
				Guns[i].Fire();
			}
		}
		if(fired)
		{
			OnGunFired();
			PlaySound(1f, UnityEngine.Random.Range(0.5f, 1.4f));
		}
	}

	protected void OnHitEnemy(Vector3 pos)
	{
	}

	protected virtual bool CanAttack(Gun gun)
	{
		return gun.CanAttack(fireRate);
	}

	private void PlaySound(float volume, float pitch)
	{
		if (FireClip != null)
		{
			AudioManager.Instance.PlayOneShot(FireClip, volume, SoundType.FX, pitch);
		}
	}

	protected virtual void OnGunFired()
	{
	}

	protected virtual GameObject SpawnProjectile()
	{
		// The projectile spawns 10 units above this object; Attack then moves it to the barrel.
		var p = Instantiate(shell, transform.position + Vector3.up * 10, Quaternion.identity);
		SetLayer(p);

		return p;
	}

	protected virtual void SetLayer(GameObject go)
	{
	}
}
