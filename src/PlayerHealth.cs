/*
 * Adds player-specific reactions to a health component. The Repair special restores health with a
 * material fade effect and a sound. Health changes are reported to the event bus as a fraction of
 * starting health, and death is skipped when an endless-mode revive is available.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using WelbeVel.Audio;

public class PlayerHealth : DestroyFxHealth
{
    protected List<Tween> _repairTweans = new List<Tween>();
    public AudioClip RepairSound;

    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    private void EventManager_OnSpecialUsed(SpecialType special, int amount)
    {
        if (special == SpecialType.Repair)
        {
            PlayRecoverHealthFx();
            // Recovers an amount equal to StartHealth.
            RecoverHealth(StartHealth);
            AudioManager.Instance.PlayOneShot(RepairSound, 0.7f);
        }
    }

    protected void PlayRecoverHealthFx()
    {
        var meshes = GetComponentsInChildren<MeshRenderer>();
        // Earlier repair tweens are killed first, so a second repair restarts the fade instead of
        // running two tweens on the same property.
        foreach (var tween in _repairTweans)
            tween.Kill();
        _repairTweans.Clear();

        foreach (var mesh in meshes)
            if (mesh != null && mesh.material != null)
            {
                // sharedMaterial is changed, so every renderer using that material shows the
                // effect; _time is set to 3 and then tweened to -100 over 9 seconds.
                mesh.sharedMaterial.SetColor("_Color", new Color(1, 1, 1, 0.7f));
                mesh.sharedMaterial.SetFloat("_time", 3);
                _repairTweans.Add(mesh.sharedMaterial.DOFloat(-100, "_time", 9f));
            }   
    }

    protected override void OnHealthChanged()
    {
        EventManager.PlayerHealthChanged(currentHealth / StartHealth);
    }

    protected override void Death()
    {
        // When EndlessManager exists and CheckRevive returns true, the whole death sequence is
        // skipped, including the killed event and the destroyed callback.
        if (!(EndlessManager.Instance != null && EndlessManager.Instance.CheckRevive()))
        {
            base.Death();
            EventManager.PlayerKilled();

            PlayDeath();

            if (destroyed != null)
                destroyed.Invoke();
        }
    }

    public void PlayDeath()
    {
        DamageTheModel();
        PlayDeathShaderFx();
        PlayExplosionParticle();
    }
}
