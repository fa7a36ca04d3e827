/*
 * Relays the renderer visibility callbacks as BecameVisible and BecameInVisible events, raised
 * only when they have subscribers.
 */
using UnityEngine;

public class IsShipVisible : MonoBehaviour { 
	
	public void OnBecameVisible()
	{
		if (BecameVisible != null)
		{
			BecameVisible.Invoke();
		}
	}

	public void OnBecameInvisible()
	{
		if (BecameInVisible != null)
		{
			BecameInVisible.Invoke();
		}
	}

	public event EventManager.Event BecameVisible;
	public event EventManager.Event BecameInVisible;
}
