/*
 * Pooled projectile that damages what it hits and nearby health components, then returns itself
 * through the event bus. OnEnable schedules a self-destruct timeout, and SetProjectile sets
 * damage, origin ship and hit callback before flight. OnCollisionEnter applies direct damage,
 * effects, knockback and optional splash, then despawns. SelfDestruct cancels the pending timeout,
 * so a reused instance starts fresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Audio;

public class Projectile : MonoBehaviour
{
    [Header("Projectile")]
    [ReadOnly]
    public float damage;

	[Header("FX")]
	public GameObject HitFX;
    public GameObject DestroyFX;

    /// <summary>
    /// Root of the firing ship, recorded as lastAttacker on whatever the projectile hits.
    /// </summary>
    public Transform shipOrigin;

    public float selfDestructTime = 10;
    /// <summary>
    /// Called with the first contact point when a hit lands on a Health component.
    /// </summary>
    protected Action<Vector3> onHitEnemyCallback;

	[Header("Audio")]
	public AudioClip HitClip;
    public AudioClip DestroyClip;

	[Header("Physics")]
    public float AddExplosionForce;
    public float ExplosionRadius;

    [Header("Damage Radius")]
    public bool UseDamageRadius = true;
    public float DamageRadius = 5;

    protected virtual void Awake()
	{
	}

    protected virtual void OnEnable()
    {
        // Clears any timeout left from a previous use before scheduling a new one, since instances
        // are re-enabled from a pool.
        CancelInvoke();
        Invoke("SelfDestruct", selfDestructTime);
    }

    public virtual void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> callback = null)
    {
        damage = dam;
        // The root is stored so the attacker is the whole ship, not the gun transform.
        shipOrigin = start.root;
        UseDamageRadius = useDamageRadius;
        onHitEnemyCallback = callback;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Health is looked for on the hit object, then on its root, then on its parents.
        Health health = collision.gameObject.GetComponent<Health>();
        if (health == null) health = collision.transform.root.GetComponent<Health>();
        if (health == null) health = collision.transform.GetComponentInParent<Health>(); //extra search incase
        if (health != null)
        {
            // lastAttacker is set before damage is applied, so a lethal hit's death handling sees
            // this shot's ship.
            health.lastAttacker = shipOrigin;
            health.TakeDamage(damage);
            if(onHitEnemyCallback != null)
            {
                onHitEnemyCallback(collision.contacts[0].point);
            }

            //small fx always
            if (HitFX != null)
            {
                PlayFX(HitFX);
                AudioManager.Instance.PlayOneShot(HitClip, 0.1f);
            }
        }
        else if(DestroyFX != null) //only play if not hit the health component
        {
            PlayFX(DestroyFX);
            AudioManager.Instance.PlayOneShot(DestroyClip, 0.5f);
        }

        // Knockback only applies to rigidbodies tagged Player.
        if (collision.rigidbody != null && collision.gameObject.tag == "Player")
        {
            collision.rigidbody.AddExplosionForce(AddExplosionForce, collision.contacts[0].point, ExplosionRadius);
        }

        // Splash runs even when nothing with Health was hit, in which case null is passed as the
        // direct target.
        if (UseDamageRadius) RadialDamage(health);

        SelfDestruct();
    }

    protected void RadialDamage(Health healthHitObj)
    {
        // Splash reaches the layers that this projectile's layer collides with in the layer matrix.
        int mask = 0;
        // Example: if this layer collides only with layers 0 and 8, the mask is 1 | 256 = 257.
        for (int l = 0; l < 32; l++)
            if (!Physics.GetIgnoreLayerCollision(gameObject.layer, l)) mask |= 1 << l;
        Collider[] nearbyObjs = Physics.OverlapSphere(transform.position, DamageRadius, mask);
        List<Health> alreadyDamaged = new List<Health>();
        // The directly hit component is excluded so it is not damaged twice, and an object with
        // several colliders is likewise counted once.
        alreadyDamaged.Add(healthHitObj);

        foreach (Collider c in nearbyObjs)
        {
            Health radiusHealth = c.transform.GetComponentInParent<Health>();

            if (radiusHealth == null || alreadyDamaged.Contains(radiusHealth)) continue;
            
            // Splash deals full damage regardless of distance and does not set lastAttacker.
            radiusHealth.TakeDamage(damage);
            alreadyDamaged.Add(radiusHealth);
        }
    }

    protected virtual void PlayFX(GameObject fx)
    {
        // Hit and destroy effects are spawned through the projectile spawner and placed at the
        // projectile's position.
        EventManager.RequestSpawnProjectile(fx).transform.position = transform.position;
    }

    protected virtual void SelfDestruct()
    {
        // Cancelling the timeout prevents a second despawn when the collision path runs first.
        CancelInvoke("SelfDestruct");
        EventManager.DespawnProjectile(transform.gameObject);
    }

    public void DoSelfDestruct()
    {
        SelfDestruct();
    }
}
