/*
 * Moves a pooled shell in a straight line toward its target by setting rigidbody velocity each
 * physics step. SetProjectile aims the shell and starts a tween that slows it from CompleteSpeed
 * to half that over 5 seconds. OnEnable resets motion and speed for reuse from the pool.
 */
using UnityEngine;
using DG.Tweening;

public class StraightShell : Projectile 
{
	public float CompleteSpeed = 25f;
	
	private Rigidbody rbody;
	private Tween tween;

	public Ease EaseType;

	private float speed;

	private Vector3 startpos;
	
	protected override void Awake()
	{
		base.Awake();
        speed = CompleteSpeed;
        rbody = GetComponent<Rigidbody>();
    }

	protected override void OnEnable()
	{
		base.OnEnable();
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		speed = CompleteSpeed;

	}

	public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> onHitCallback = null)
	{
		base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);

		startpos = start.position;

		// A reused shell may still carry a tween from its last flight, so that tween is killed
		// before a new one starts.
		if(tween != null)
			tween.Kill();

		transform.LookAt(target);

		tween = DOTween.To(() => speed, x => speed = x, CompleteSpeed/2f, 5);
	}
	
	void FixedUpdate()
	{
		rbody.velocity = transform.forward * speed;
		// 1,000,000 is a squared distance, so past 1000 units from the start the shell pitches
		// about its local right axis at 2.5 degrees per second.
		if((startpos - transform.position).sqrMagnitude > 1000000)
		{
			transform.Rotate(Vector3.right*Time.deltaTime*2.5f);
		}
	}

	void Complete()
	{
		tween.Kill();
		SelfDestruct();
	}
}
