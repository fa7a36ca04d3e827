/*
 * Flies a projectile up and to the right in two chained linear tweens, then steers it toward an
 * enemy. SetProjectile starts the first tween and asks EventManager for a target. WaterComplete
 * chains the second tween, and AirComplete sets airComplete, after which Update turns the
 * projectile and ramps its speed. FixedUpdate drives the Rigidbody along transform.forward
 * whenever a target exists, even during the tweens. FindTarget replaces a dead target, and
 * SelfDestruct clears the state and kills the tween.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class HomingProjectile : Projectile
{
	private Tween tween;
	public Ease EaseType;

	public float Speed;
	public float Acceleration = 0f;

	public float RotationSpeed;

	public Rigidbody Rigidbody { get; protected set; }

	private Transform target;
	private Health targetHealth;

	/// <summary>
	/// Speed captured on enable; Update ramps Speed toward twice this and SelfDestruct restores it.
	/// </summary>
	private float startSpeed;

	private Quaternion targetRotation;

	private bool airComplete = false;

	protected override void Awake()
	{
		base.Awake();
		Rigidbody = GetComponent<Rigidbody>();
	}
	protected override void OnEnable()
	{
		base.OnEnable();
		startSpeed = Speed;
	}

	public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> onHitCallback = null)
	{
		base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);
		// 24 units along (1,1,0) from the start point, e.g. a start at (0,0,0) gives (24,24,0).
		Vector3 upPos = start.position + (Vector3.right + Vector3.up) * 24;
		tween = transform.DOMove(upPos, 1).SetEase(Ease.Linear).OnComplete(WaterComplete);
		transform.LookAt(upPos);
		// SetTarget is passed as the callback, so target may be set here or only later in
		// AirComplete.
		EventManager.RequestTarget(SetTarget);
		airComplete = false;
	}

	void WaterComplete()
	{
		tween = transform.DOMove(transform.position + (Vector3.right + Vector3.up) * 100, 1.2f).SetEase(Ease.Linear).OnComplete(AirComplete);
	}

	void AirComplete()
	{
		if (target == null)
		{
			EventManager.RequestTarget(SetTarget);
			// Scene search is used only when the request left target null.
			if (target == null) FindTarget();
		}
		airComplete = true;
	}

	void FixedUpdate()
	{
		if (target != null)
		{
			Rigidbody.velocity = transform.forward * Speed;
		}
	}

	void Update()
	{
		if (target != null && airComplete)
		{
			if (targetHealth != null && !targetHealth.IsAlive())
			{
				FindTarget();
				if (target == null) return;
			}

			// Rises 10 units per second, e.g. with startSpeed 5 Speed goes from 5 to 10 in half a
			// second; MoveTowards lands exactly on the goal, so the check then stops further
			// changes.
			if (startSpeed*2 != Speed) Speed = Mathf.MoveTowards(Speed, startSpeed*2, Time.deltaTime*10);

			var targetDir = target.position - transform.position;
			targetRotation = Quaternion.LookRotation(targetDir);
			// Each frame turns a fraction Time.deltaTime * RotationSpeed of the remaining angle,
			// so a larger RotationSpeed gives tighter homing.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
		}
	}

	void FindTarget()
	{
		if (target != null)
		{
			// Skips the current, dead target; with no other Enemy left the projectile
			// self-destructs.
			var enemies = FindObjectsOfType<Enemy>().Where(e => e.transform != target);
			var enemy = enemies.FirstOrDefault();
			if (enemy != null)
			{
				SetTarget(enemy.transform);
			}
			else
			{
				SelfDestruct();
			}
		}
		else
		{
			var anyEnemy = FindObjectOfType<Enemy>();
			// A null result leaves the projectile without a target, so neither FixedUpdate nor
			// Update moves it.
			SetTarget(anyEnemy != null ? anyEnemy.transform : null);
		}
	}

	void SetTarget(Transform t)
	{
		target = t;
		if (target != null)
		{
			targetHealth = target.GetComponent<Health>();
			var targetDir = t.position - transform.position;
			targetRotation = Quaternion.LookRotation(targetDir);
		}
	}

	protected override void SelfDestruct()
	{
		// Restores the enable-time state so the next SetProjectile begins at startSpeed with no
		// target or running tween.
		target = null;
		Rigidbody.velocity = Vector3.zero;
		Rigidbody.angularVelocity = Vector3.zero;
		targetRotation = Quaternion.identity;
		Speed = startSpeed;
		tween.Kill();
		base.SelfDestruct();
	}

}
