/*
 * Tracks objects entering its trigger, keyed by each collider's root transform, so several
 * colliders of one object add several entries. While any are inside, it picks a target every half
 * second and raises FireOnEnemy with it. The target is the entry with the lowest current health,
 * after dead entries are dropped from the front of the sorted list. Leaving the trigger removes
 * one matching entry. If that entry was the current target, FireOnEnemy is raised with null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyDetection : MonoBehaviour {

    private List<Target> targets = new List<Target>();
    private Transform curTarget;
    public FireEvent FireOnEnemy = new FireEvent();

    private class Target {
        public Transform Enemy;
        public Health Health;

        public Target(Transform t)
        {
            this.Enemy = t;
            this.Health = t.GetComponent<Health>();
        }
    }

    public class FireEvent : UnityEvent<Transform> {
    }

    public void OnTriggerEnter(Collider other)
    {
        Target t = new Target(other.transform.root);
        targets.Add(t);
        // Only the first entry starts the loop; later entries are picked up by the coroutine
        // already running.
        if (targets.Count == 1) {
            StartCoroutine("LoopThroughTargets");
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Find returns the first match, so one entry is removed per exit; with no match Remove
        // gets null and the list is unchanged.
        targets.Remove(targets.Find(x => x.Enemy == other.transform.root));
        if (targets.Count == 0) {
            StopCoroutine("LoopThroughTargets");
        }
        if (curTarget == other.transform.root) {
            curTarget = null;
            if (FireOnEnemy != null) {
                FireOnEnemy.Invoke(null);
            }
        }
    }

    private IEnumerator LoopThroughTargets()
    {
        while (targets.Count > 0) {
            if (targets.Count > 1) {
                targets.Sort((x, y) => {
                    return x.Health.CurrentHealth.CompareTo(y.Health.CurrentHealth);
                });
                // With a single entry no pruning happens here; the alive check on the next line
                // then yields null instead.
                while (targets.Count > 0 && !targets[0].Health.IsAlive()) {
                    targets.RemoveAt(0);
                }
            }
            curTarget = targets.Count > 0 && targets[0].Health.IsAlive() ? targets[0].Enemy : null;
            if (FireOnEnemy != null) {
                FireOnEnemy.Invoke(curTarget);
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }
}
