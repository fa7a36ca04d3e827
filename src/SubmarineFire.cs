/*
 * Turns submarine fire inputs into special-power uses, each with a one-second cooldown: torpedo
 * requests use a torpedo, and main fire uses a missile. Both paths act only while
 * primaryTorpedoFire is true.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class SubmarineFire : MonoBehaviour
{
	private float previousTorpedoFireTime = 0f;
	private float torpedoCooldown = 1f;

	private float previousHomingFireTime = 0f;
	private float homingMissileCooldown = 1f;

	private bool primaryTorpedoFire = false;

	public GameObject[] enableOnPrimaryFire;

	void OnEnable()
	{
	}

	void EventManager_OnSpecialClick (SpecialType specialType, int fireAmount)
	{
		if(primaryTorpedoFire == true)
		{
			if(previousTorpedoFireTime + torpedoCooldown <= Time.time)
			{
				if(specialType == SpecialType.Torpedo)
				{
					// Only a single-shot request fires. The time is stored first, so a torpedo
					// fired at 10.0 blocks the next one until 11.0.
					if(fireAmount == 1)
					{
						previousTorpedoFireTime = Time.time;
						EventManager.SpecialUsed(SpecialType.Torpedo, 1);
					}
				}
				
			}
		}
	}

	void OnDisable()
	{
		if(primaryTorpedoFire == true)
		{
			// The fire-input handler is removed only when primaryTorpedoFire is set.
			EventManager.OnFireInput -= EventManager_OnFireInput;
		}
	}


	void EventManager_OnFireInput ()
	{
		if(primaryTorpedoFire == true)
		{
			if(previousHomingFireTime + homingMissileCooldown <= Time.time)
			{
				previousHomingFireTime = Time.time;
				EventManager.SpecialUsed(SpecialType.Missile, 1);
			}
		}

	}


}
