/*
 * Hands its object to EventManager.DespawnProjectile when the inherited OnComplete runs.
 */
using WelbeVel.Audio;

public class HitEffect : PlaySoundOnEnable
{
    protected override void OnComplete()
    {
        EventManager.DespawnProjectile(transform.gameObject);
    }
}
