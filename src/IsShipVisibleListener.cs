/*
 * Swaps the child under this transform between a full ship and a placeholder, both obtained from
 * EventManager.RequestEnemy, according to the visibility reported by the current child.
 * SetShipPrefabs stores the two prefabs and spawns the first child. While hidden it listens for
 * BecameVisible on the placeholder, and while shown it listens for BecameInVisible on the ship.
 * Each flip recycles the old child and spawns the other. Once the root Health dies, visibility
 * changes are ignored.
 */
using UnityEngine;
using System;

public class IsShipVisibleListener : MonoBehaviour {
	
	private Transform Currentship = null;
    private IsShipVisible curShip;

	private GameObject shipPrefab;
	private GameObject placeholderPrefab;

	protected Database.Ship shipData;

	private Transform destroyedShip;

    private bool isAlive = true;

	[HideInInspector]
	public bool VisibilityState = false;

	private Action<GameObject> setLayer;

	private void Start()
	{
		var health = transform.root.GetComponent<Health>();
		// Needs a Health on the root; after OnDeath, SetVisibility returns early and the current
		// child stays.
		health.OnDeath += isShipDead;
	}

	private void OnDisable()
    {

        if (curShip != null)
        {
            curShip.BecameInVisible -= IsInvisible;
            curShip.BecameVisible -= IsVisible;
        }
    }

	public void Recycle()
	{
		ResetShip ();
		
		EventManager.ShipRecycle(Currentship);
	}

	private void ResetShip()
	{
		if (curShip == null) 
		{
			return;
		}

		// ToggleVisibility calls this after VisibilityState has flipped, so both are removed.
		curShip.BecameInVisible -= IsInvisible;
		curShip.BecameVisible -= IsVisible;
	}
	
	private void ToggleVisibility()
	{
        // Unity's equality makes this true once the component is destroyed; then only the handlers
        // are detached.
        if (this == null)
        {
            curShip.BecameInVisible -= IsInvisible;
            curShip.BecameVisible -= IsVisible;
            return;
        }

        if (Currentship != null)
        {
            ResetShip();
            
            EventManager.ShipRecycle(Currentship);
        }

		GameObject ship = null;
		
		// The first call from SetShipPrefabs, with VisibilityState still false, spawns the
		// placeholder.
		if (!VisibilityState) 
		{
			ship = EventManager.RequestEnemy (placeholderPrefab);
		}
		else
		{
			ship = EventManager.RequestEnemy (shipPrefab);
		}
		
		if (ship != null)
		{
			ship.transform.SetParent (transform);
			ship.transform.localPosition = Vector3.zero;
			ship.transform.localEulerAngles = Vector3.zero;

			Currentship = ship.transform;
		    curShip = ship.GetComponentInChildren<IsShipVisible>();

			if (curShip != null) 
			{
				if (setLayer != null)
				{
					setLayer (gameObject);
				}

				// Only the opposite event is subscribed, so a child can trigger just one flip
				// direction.
				if (VisibilityState) 
				{
					curShip.BecameInVisible += IsInvisible;
				} 
				else 
				{
					curShip.BecameVisible += IsVisible;
				}
			}
		}
	}

	public void IsVisible()
	{
		SetVisibility(true);
	}

	public void IsInvisible()
	{
		SetVisibility(false);
	}

	public void SetVisibility(bool state)
    {
        if (!isAlive)
        {
            return;
        }

		// A repeated state does nothing, so no child is respawned.
		if (VisibilityState != state)
		{
			VisibilityState = state;

			ToggleVisibility();
		}
	}

	public void SetShipPrefabs(GameObject ship, GameObject placeholder, Action<GameObject> action)
	{
		shipPrefab = ship;
		placeholderPrefab = placeholder;
		setLayer = action;
		ToggleVisibility();
	}

	private void isShipDead()
    {
        isAlive = false;
	}
}
