using BehaviorDesigner.Runtime.Tactical;
using UnityEngine;
using WelbeVel.Audio;

/// <summary>
/// Health base class. Used for units that can be damaged
/// </summary>
public class Health : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Also the maximum, since RecoverHealth and SetHealth clamp to it.
    /// </summary>
    public float StartHealth = 100;

    public AudioClip DestroySound;

    [HideInInspector]
    public Transform lastAttacker;

    public float CurrentHealth { get { return currentHealth; } }

    [SerializeField]
    protected float currentHealth;
    protected bool hasDied;

    /// <summary>
    /// Hitmarker sound
    /// </summary>
    private static AudioSource hitmarkerSound;
    private static Animator hitmarkerAnimator;

    public event System.Action OnDeath, OnHit;

    protected virtual void Start()
    {
        ResetHealth();

        //Find the Hitmarker
        if (hitmarkerSound == null || hitmarkerAnimator == null)
        {
            GameObject hitmarker = GameObject.FindGameObjectWithTag("Hitmarker");
            if (hitmarker != null)
            {
                hitmarkerSound = hitmarker.GetComponent<AudioSource>();
                hitmarkerAnimator = hitmarker.GetComponent<Animator>();
            }
        }
    }

    /// <summary>
    /// Resets health to max and sets this to alive
    /// </summary>
    public virtual void ResetHealth()
    {
        currentHealth = StartHealth;
        hasDied = false;
    }

    /// <summary>
    /// Used to increase health
    /// </summary>
    public virtual void RecoverHealth(float amount)
    {
        // Clears hasDied, so healing a dead unit makes it take damage again.
        currentHealth = Mathf.Clamp(currentHealth + amount, 0, StartHealth);
        hasDied = false;
        OnHealthChanged();
    }

    public virtual void SetHealth(float peek)
    {
        // Neither calls Death at 0 nor changes hasDied.
        currentHealth = Mathf.Clamp(peek, 0, StartHealth);
        OnHealthChanged();
    }

    public virtual void TakeDamage(float amount)
    {
        // Once dead, damage is ignored until ResetHealth or RecoverHealth.
        if (!hasDied)
        {
            //Play hitmarker
            if (tag != "Player")
            {
                //Make sure the joys arn't null
                if (hitmarkerAnimator != null && hitmarkerSound != null)
                {
                    hitmarkerSound.Play();
                    hitmarkerAnimator.Play("Hitmarker");
                }
            }

            // Flooring at 0 makes the equality test exact. Example: 30 health and 50 damage give
            // 0, then Death. OnHit still fires after Death.
            currentHealth = Mathf.Max(currentHealth - amount, 0);
            if (currentHealth == 0)
            {
                Death();
            }
            else
            {
                OnHealthChanged();
            }

            //Send the event
            if (OnHit != null)
                OnHit();
        }
    }

    /// <summary>
    /// Returns true if this object is alive
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAlive()
    {
        // Reads health, not hasDied, so a SetHealth(0) unit counts as dead without having died.
        return currentHealth > 0;
    }
    protected virtual void OnHealthChanged()
    {
    }
    protected virtual void Death()
    {
        //Play Sound
        if (DestroySound != null)
        {
            WelbeVel.Singleton<AudioManager>.Instance.PlayOneShot(DestroySound, 1, SoundType.FX, Random.Range(0.5f, 1.4f));
        }

        hasDied = true;
        OnDeathCallBack();
    }

    /// <summary>
    /// Implemented from Behaviour Designers IDamage
    /// </summary>
    /// <param name="amount"></param>
    public void Damage(float amount)
    {
        TakeDamage(amount);
    }

    protected void OnDeathCallBack()
    {
        if (OnDeath != null)
            OnDeath();
    }
}
