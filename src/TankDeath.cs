/*
 * On death, schedules the object's destruction after TimeBeforeDespawn seconds and halts the
 * vehicle by disabling its controller, navigation agent and behavior tree and zeroing its
 * velocity.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BRIDAVEX;
using UnityEngine.AI;

public class TankDeath : Death
{

    public float TimeBeforeDespawn = 5;

    protected override void DoDeath()
    {
        base.DoDeath();

        // Stop Movement
        StartCoroutine(Despawn());
        GetComponent<VehicleController>().enabled = false;
        GetComponentInChildren<NavMeshAgent>().enabled = false;
        GetComponentInChildren<BehaviorTree>().enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    IEnumerator Despawn()
    {
        // The object stays in the scene for the wait, five seconds by default.
        yield return new WaitForSeconds(TimeBeforeDespawn);
        Destroy(gameObject);
    }
}
