/*
 * Raises EventManager.FireInput every frame while the fire button is held, between
 * OnFireButtonDown and OnFireButtonUp.
 */
using UnityEngine;

public class TempFireButtonFix : MonoBehaviour {


	public bool fire = false;

	public void Update()
	{
		if(fire)
		{
			EventManager.FireInput();
		}
	}

	public void OnFireButtonDown()
	{
		fire = true;
	}

	public void OnFireButtonUp()
	{
		fire = false;
	}
}
