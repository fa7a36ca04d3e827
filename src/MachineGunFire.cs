/*
 * Fires a burst of bullets one after another and retires itself once all have finished.
 * SetProjectile aims every bullet at the target, then a coroutine activates and launches them
 * burstSpeed seconds apart from the start transform. Each bullet's OnDestroy is counted, and when
 * the count reaches the burst size, SelfDestruct disables the bullets, unsubscribes and hands over
 * to the base.
 */
using System;
using System.Collections;
using UnityEngine;

public class MachineGunFire : Projectile {

    public MachineGunBullet[] burstFire;

    public float burstSpeed = 0.15F;

    private int bulletsDestroyed;

    /// <summary>
    /// Overridden with an empty body, so the base Awake never runs here.
    /// </summary>
    protected override void Awake() { }

    protected override void OnEnable() {
        base.OnEnable();
        bulletsDestroyed = 0;
        for (int i = 0; i < burstFire.Length; i++) {
            // SelfDestruct removes these handlers, keeping a single subscription per activation.
            burstFire[i].OnDestroy += BulletDestroyed;
        }
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, Action<Vector3> onHitCallback = null) {
        transform.LookAt(target);
        for (int i = 0; i < burstFire.Length; i++) {
            burstFire[i].transform.position = transform.position;
            burstFire[i].transform.LookAt(target);
            burstFire[i].gameObject.layer = gameObject.layer;
        }
        StartCoroutine(DoBurstFire(start, target, dam, useDamageRadius));
    }

    IEnumerator DoBurstFire(Transform start, Vector3 target, float dam, bool useDamageRadius) {
        for (int i = 0; i < burstFire.Length; i++) {
            // Follows the start transform, which may move between shots.
            this.transform.position = start.position;
            burstFire[i].gameObject.SetActive(true);
            burstFire[i].SetProjectile(start, target, dam, useDamageRadius);
            yield return new WaitForSeconds(burstSpeed);
        }
    }

    void BulletDestroyed() {
        bulletsDestroyed++;
        // With three bullets, the third call reaches 3 and ends the burst.
        if (bulletsDestroyed == burstFire.Length) {
            SelfDestruct();
        }
    }

    protected override void SelfDestruct() {
        for (int i = 0; i < burstFire.Length; i++) {
            burstFire[i].gameObject.SetActive(false);
            burstFire[i].OnDestroy -= BulletDestroyed;
        }
        base.SelfDestruct();
    }

}
