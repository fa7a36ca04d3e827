/*
 * Attaches a flame effect to each fire position of the sibling Gun. When the flamethrower special
 * is used, it plays those flames and sounds for a fixed time. While they burn, every flame is
 * turned along the camera ray through the last reported screen position. Awake builds the
 * instances, the flattened particle list and the audio array. OnSpecialUsed starts the coroutine,
 * which raises and clears flameActive. Update steers the instances only while that flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlamethrowerFire : MonoBehaviour {
    private const float FLAMETHROWER_DURATION = 10f;

    /// <summary>
    /// Set by the targeting callback registered in Awake; stays at the screen origin until a
    /// position arrives.
    /// </summary>
    private Vector2 screenPos = Vector2.zero;

    /// <summary>
    /// Particle systems of every instance in one flat array, so two instances with three child
    /// systems each give six entries.
    /// </summary>
    private ParticleSystem[] flamethrowerEffects;

    private bool flameActive;

    /// <summary>
    /// Parallel to flamethrowerInstances, one entry per instance; an entry is null if that instance
    /// has no AudioSource.
    /// </summary>
    private AudioSource[] flameSounds;

    private GameObject[] flamethrowerInstances;

    private void Awake() {
        EventManager.RequestTargettingPosition(SetTargettingPosition);
        Gun gun = GetComponent<Gun>();
        flamethrowerInstances = new GameObject[gun.FirePositions.Length];
        var effects = new List<ParticleSystem>();
        for (int i = 0; i < gun.FirePositions.Length; i++) {
            // Parenting to the fire position keeps each flame moving with the gun.
            var flamethrowerObject = Instantiate(WelbeVel.Singleton<Database>.Instance.GetProjectile(ProjectileType.Flamethrower).Shell, gun.FirePositions[i].position,
                gun.FirePositions[i].rotation, gun.FirePositions[i]);
            flamethrowerInstances[i] = flamethrowerObject;

            ParticleSystem[] systems = flamethrowerObject.GetComponentsInChildren<ParticleSystem>();
            for (int j = 0; j < systems.Length; j++) {
                effects.Add(systems[j]);
            }
        }

        flamethrowerEffects = effects.ToArray();
        flameSounds = new AudioSource[flamethrowerInstances.Length];
        for (int i = 0; i < flamethrowerInstances.Length; i++) {
            flameSounds[i] = flamethrowerInstances[i].GetComponent<AudioSource>();
        }
    }

    private void OnEnable() {
        EventManager.OnSpecialUsed += OnSpecialUsed;
    }

    private void OnDisable() {
        EventManager.OnSpecialUsed -= OnSpecialUsed;
    }

    private void OnSpecialUsed(SpecialType specialType, int amount) {
        if (specialType == SpecialType.Flamethrower) {
            // A use while the flame burns neither restarts nor extends it; the unit is added back
            // to the account's count instead.
            if (!flameActive) {
                StartCoroutine(StartFlamethrower());
            } else {
                WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] +=
                    1;
            }
        }
    }

    private void SetTargettingPosition(Vector2 pos) {
        screenPos = pos;
    }

    private void Update() {
        if (flameActive) {
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            for (int i = 0; i < flamethrowerInstances.Length; i++) {
                // The target is 1000 units along the view ray from this object's position, not
                // from the camera, so each flame points roughly parallel to the view ray.
                flamethrowerInstances[i].transform.LookAt(this.transform.position + ray.direction * 1000f);
            }
        }
    }

    private IEnumerator StartFlamethrower() {
        flameActive = true;
        for (int i = 0; i < flamethrowerEffects.Length; i++) {
            flamethrowerEffects[i].Play();
        }

        for (int i = 0; i < flameSounds.Length; i++) {
            flameSounds[i].Play();
        }

        // After 10 seconds the particle systems stop and flameActive clears, so the next use can
        // start a new burst.
        yield return new WaitForSeconds(FLAMETHROWER_DURATION);
        for (int i = 0; i < flamethrowerEffects.Length; i++) {
            flamethrowerEffects[i].Stop();
        }

        flameActive = false;
    }
}
