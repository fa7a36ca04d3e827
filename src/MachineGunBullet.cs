/*
 * Drives a pooled bullet that flies along its forward axis at a speed a tween lowers over time.
 * SetProjectile restarts that tween and plays a muzzle flash at the firing transform, and
 * FixedUpdate applies the current speed to the rigidbody each physics step. SelfDestruct
 * deactivates rather than destroys, then raises OnDestroy so an owner can count finished bullets.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MachineGunBullet : Projectile {

    public float CompleteSpeed = 25;

    private Rigidbody rbody;
    private Tween tween;
    private Transform muzzleTransform;
    private ParticleSystem muzzleFlash;
    private float speed;

    public Action OnDestroy;
    public Ease EaseType;

    protected override void Awake() {
        base.Awake();
        speed = CompleteSpeed;
        rbody = GetComponent<Rigidbody>();
        muzzleFlash = GetComponentInChildren<ParticleSystem>();
        muzzleTransform = muzzleFlash.transform;
        // Moved out of the bullet so the flash is not disabled along with it.
        muzzleTransform.SetParent(GameObject.FindGameObjectWithTag("ParticlePool").transform);
    }

    protected override void OnEnable() {
        base.OnEnable();
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        // The tween leaves speed lowered, so a reused bullet starts at full speed again.
        speed = CompleteSpeed;
    }

    protected override void OnCollisionEnter(Collision collision) {
        Debug.Log("Collision with: " + collision.transform.root.name);
        base.OnCollisionEnter(collision);
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null) {
        base.SetProjectile(start, target, dam, useDamageRadius, onHitCallback);
        // Stops the previous slowdown so two tweens never write speed at once.
        if (tween != null) tween.Kill();

        muzzleTransform.position = start.position;
        muzzleTransform.SetParent(start);
        muzzleFlash.Play();

        // With CompleteSpeed 25, speed falls to 12.5 over five seconds.
        tween = DOTween.To(() => speed, x => speed = x, CompleteSpeed / 2, 5);
    }

    void FixedUpdate() {
        rbody.velocity = transform.forward * speed;
    }

    protected override void SelfDestruct() {
        gameObject.SetActive(false);
        if (OnDestroy != null) OnDestroy();
    }
}
