/*
 * Plays a pooled particle effect where a ship dies. Start subscribes to OnDeath on the root
 * Health, moves the effect transform under the ParticlePool object and hides it. On death, the
 * effect is shown at this object's position and rotation, played, and stopped by a coroutine after
 * effectDuration seconds. Disabling stops the particles early, and destroying unsubscribes from
 * OnDeath.
 */
using System.Collections;
using UnityEngine;

public class ShipSinkEffect : MonoBehaviour
{
    public Transform sinkEffectTransform;
    public float effectDuration = 20;

    ParticleSystem[] sinkEffect;

    void OnDestroy()
    {
        //If sinking effect is destroyed before the delegate is triggered, it would throw nullreference
        Health health = transform.root.GetComponent<Health>();
        if (health != null)
        {
            health.OnDeath -= PlayDeathFX_onDeath;
        }
    }

    void OnDisable()
    {
        StopCoroutine(SinkDuration());
        if(sinkEffect != null)
        {
            for (int i = 0; i < sinkEffect.Length; i++)
            {
                sinkEffect[i].Stop();
            }
        }
       
    }

    void PlayDeathFX_onDeath()
    {
        sinkEffectTransform.gameObject.SetActive(true);
        PlaySinkEffect();
    }


    // Use this for initialization
    void Start()
    {
        transform.root.GetComponent<Health>().OnDeath += PlayDeathFX_onDeath;
        sinkEffect = sinkEffectTransform.GetComponentsInChildren<ParticleSystem>();
        // Once reparented, the effect is no longer a child of the ship, so it is not moved or
        // destroyed with it.
        sinkEffectTransform.SetParent(GameObject.FindGameObjectWithTag("ParticlePool").transform);
        sinkEffectTransform.gameObject.SetActive(false);
    }

    public void PlaySinkEffect()
    {
        // The ship's pose is copied at the moment of death, because the effect no longer follows
        // the ship.
        sinkEffectTransform.position = transform.position;
        sinkEffectTransform.rotation = transform.rotation;
        for (int i = 0; i < sinkEffect.Length; i++)
        {
            sinkEffect[i].Play();
        }
        StartCoroutine(SinkDuration());
    }

    IEnumerator SinkDuration()
    {
        yield return new WaitForSeconds(effectDuration);
        for (int i = 0; i < sinkEffect.Length; i++)
        {
            sinkEffect[i].Stop();
        }

    }

}
