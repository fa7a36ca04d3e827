/*
 * Damages whatever a flame particle system hits and shows a reused impact effect at each hit.
 * Awake builds a ring of 4 impact effects. Each particle collision moves the next effect in the
 * ring to the hit point, plays it with a random clip and pitch, and records the hit object's
 * Health. Update then applies damage over time while the last hit is recent enough.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlamethrowerCollision : MonoBehaviour
{
    public GameObject ImpactEffectPrefab;
    
    public AudioClip[] ImpactAudioClips;
    
    private FlameImpactEffect[] impactEffects;
    private int currentImpactEffect;
    private ParticleSystem collisionParticles;
    /// <summary>
    /// emmissionRate holds seconds per unit of distance rather than a rate; damageStartTime holds
    /// the time of the last hit on a Health.
    /// </summary>
    private float emmissionRate, damageStartTime;
    private Health collisionHealth;
    private Vector3 collisionHitLoc;
    List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>(16);
    private float damage;

    private void Awake()
    {
        // This is a per-second rate, since Update scales it by frame time.
        damage = EventManager.RequestSpecialDamage(SpecialType.Flamethrower);
        collisionParticles = GetComponent<ParticleSystem>();

        impactEffects = new FlameImpactEffect[4];

        for (int i = 0; i < impactEffects.Length; i++)
        {
            impactEffects[i] = new FlameImpactEffect();
            impactEffects[i].ImpactEffectInstance = EventManager.RequestSpawnProjectile(ImpactEffectPrefab);
            impactEffects[i].ImpactEffectInstance.transform.SetParent(transform);
            // In the end each effect sits at the scene root, so it stays where it was placed when
            // the flamethrower moves.
            impactEffects[i].ImpactEffectInstance.transform.SetParent(null);
            impactEffects[i].ImpactSound = impactEffects[i].ImpactEffectInstance.GetComponent<AudioSource>();
            impactEffects[i].ImpactParticles = impactEffects[i].ImpactEffectInstance.GetComponentsInChildren<ParticleSystem>();
        }

        currentImpactEffect = 0;

        // The reciprocal of the emission rate over distance: 20 particles per unit gives a damage
        // window of 0.05 s.
        emmissionRate = 1 / collisionParticles.emission.rateOverDistance.constant;

        // This only sets the list's capacity; GetCollisionEvents fills the list on each collision.
        int eventSize = collisionParticles.GetSafeCollisionEventSize();

        if (collisionEvents.Count < eventSize)
            collisionEvents = new List<ParticleCollisionEvent>(eventSize);
    }

    private void OnParticleCollision(GameObject go)
    {
        collisionParticles.GetCollisionEvents(go, collisionEvents);

        // Only the first collision event in the batch places the effect.
        collisionHitLoc = collisionEvents[0].intersection;

        impactEffects[currentImpactEffect].ImpactEffectInstance.transform.position = collisionHitLoc;
        impactEffects[currentImpactEffect].ImpactEffectInstance.transform.LookAt(transform);

        for (int i = 0; i < impactEffects[currentImpactEffect].ImpactParticles.Length; i++)
        {
            impactEffects[currentImpactEffect].ImpactParticles[i].Play();
        }

        impactEffects[currentImpactEffect].ImpactSound.clip = ImpactAudioClips[Random.Range(0, ImpactAudioClips.Length)];
        impactEffects[currentImpactEffect].ImpactSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        impactEffects[currentImpactEffect].ImpactSound.Play();

        // The index wraps 0, 1, 2, 3, 0, so at most 4 impacts show at once and the oldest one is
        // reused.
        currentImpactEffect = (currentImpactEffect + 1) < impactEffects.Length ? (currentImpactEffect + 1) : 0;

        // This is replaced on every collision, so a hit on an object without Health clears the
        // target and stops the damage.
        collisionHealth = go.GetComponentInParent<Health>();

        if (collisionHealth != null)
        {
            damageStartTime = Time.time;
        }
    }

    private void Update()
    {
        // Example: damage 50 per second over a 0.05 s window with no new hit deals about 2.5 after
        // the last collision.
        if (collisionHealth != null && (Time.time - damageStartTime) <= emmissionRate)
        {
            collisionHealth.Damage(damage * Time.deltaTime);
        }
    }

    private class FlameImpactEffect
    {
        public GameObject ImpactEffectInstance;
        public ParticleSystem[] ImpactParticles;
        public AudioSource ImpactSound;
    }
}
