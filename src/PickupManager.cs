/*
 * Listens for drop events and, with a 24% chance, spawns a randomly chosen pickup prefab from the
 * database at the drop position.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    private PickupType pickup;

    private int getPickup;

    void OnEnable ()
    {
        EventManager.OnDropPickup += EventManager_OnDropPickup;
    }

    void OnDisable()
    {
        EventManager.OnDropPickup -= EventManager_OnDropPickup;
    }

    void EventManager_OnDropPickup(Vector3 position)
    {
        int chance = UnityEngine.Random.Range(0, 100);

        // Range(0, 100) yields 0 to 99, so the 24 values 0 through 23 pass.
        if (chance <= 23)
        {
            
            SelectPickup();

            getPickup = (int)pickup;

            GameObject spawnedPickup = Instantiate(Database.Instance.GetPickup((PickupType)getPickup).Prefab,transform);
            spawnedPickup.transform.parent = null;
            spawnedPickup.transform.position = position;

            Pickup pickupRef = spawnedPickup.GetComponent<Pickup>();
        }
	}

    void SelectPickup()
    {
        // Yields 1 to 23: 3 values each go to Repair, Airstrike, Flamethrower and Gold, and the
        // remaining 11 go to Cash, so Cash is chosen about 48% of the time.
        int r = UnityEngine.Random.Range(1, 24);

        if (r <= 3)
        {
            pickup = PickupType.Repair;
        }
        else if (r <= 6)
        {
            pickup = PickupType.Airstrike;
        }
        else if (r <= 9)
        {
            pickup = PickupType.Flamethrower;
        }
        else if (r <= 12)
        {
            pickup = PickupType.Gold;
        }
        else if (r <= 23)
        {
            pickup = PickupType.Cash;
        }
    }
}
