/*
 * Handles ally death: reports the kill, stops movement, removes physics after a 0.3 second delay,
 * plays damage, explosion and shader effects, then invokes the destroyed event if set.
 */
using UnityEngine;
using WelbeVel;
using DG.Tweening;
using WelbeVel.Utility;

public class AllyHealth : DestroyFxHealth {
    private Collider[] shipColliders;

    protected override void Death()
    {
        hasDied = true;
        OnDeathCallBack();

        EventManager.AllyKilled(transform);
        GetComponent<CharacterShip>().enabled = false;

        TrackMovement track = GetComponent<TrackMovement>();
        if (track != null)
        {
            track.enabled = false;
        }
        DOVirtual.DelayedCall(0.3f, DisableAllPhysics);

        DamageTheModel();
        PlayExplosionParticle();
        PlayDeathShaderFx();

        if (destroyed != null)
        {
            destroyed.Invoke();
        }
    }

}
