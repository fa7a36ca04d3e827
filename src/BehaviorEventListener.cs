/*
 * Passes a ShipAttack call on to OnShipAttack with the target's transform, and does nothing with
 * no subscriber.
 */
using UnityEngine;

public class BehaviorEventListener : MonoBehaviour {

    public EventManager.GenericDelegate<Transform> OnShipAttack;

    public void ShipAttack(GameObject target)
    {
        if (OnShipAttack != null)
        {
            OnShipAttack(target.transform);
        }
    }

}
