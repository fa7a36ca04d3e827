/*
 * Handles an enemy's death. It marks the enemy dead, reports the kill and can drop a pickup at its
 * position. It then disables the ship and any track movement and plays explosion and death
 * effects. Physics is turned off 0.3 seconds later.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel;

public class EnemyHealth : DestroyFxHealth
{
    public bool DropPickup = true;

    private Collider[] shipColliders;
    
    protected override void Death()
    {
        hasDied = true;
        OnDeathCallBack();
        EventManager.EnemyKilled(transform);
        if (DropPickup) {
            EventManager.DropPickup(transform.position);
        }
        GetComponent<CharacterShip>().enabled = false;
        var track = GetComponent<TrackMovement>();
        if (track != null) {
            track.enabled = false;
        }
        DOVirtual.DelayedCall(0.3f, DisableAllPhysics);
        DamageTheModel();
        PlayExplosionParticle();
        PlayDeathShaderFx(8f, 1f);
        destroyed?.Invoke();
    }
}
