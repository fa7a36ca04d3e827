/*
 * Runs a shooting tutorial as a chain of event-driven steps. Each step calls Next, unsubscribes
 * itself and subscribes the next one. When the player registers, Initialize hides HUD parts, gives
 * each empty special one charge, records the starting amounts and sets IgnoreSave. Update keeps
 * the player at half health or more throughout. OnDestroy and OnApplicationQuit write back the
 * starting amounts plus any pickups gathered.
 */
using UnityEngine;
using DG.Tweening;

public class ShootingTutorial : UIPageSequence
{
	Player player;
	
	int TargetCount = 0;
	bool IsMovingScreen = false;
	bool torpedoWasEmpty = false;
	bool RepairWasEmtpy = false;
	bool AirWasEmtpy = false; 
	/// <summary>
	/// These default to 1 and take the account amount when it was above zero at the start.
	/// </summary>
	int torpedoCount = 1;
	int repairCount = 1;
	int airCount = 1;

	int pickupTorpedo = 0;
	int pickupAir = 0;
	int pickupRepair = 0;
	float ScreenTimer = 0;
	Health h;

	Transform target;

	private void OnEnable()
	{
		EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
	}

	private void OnDisable()
	{
		EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
	}
	void EventManager_OnRegisterPlayer (Transform item)
	{
		player = item.GetComponent<Player>();
		Initialize();
	}

	void Initialize()
	{
		DOVirtual.DelayedCall(0.1f, () => GameObject.FindGameObjectWithTag("GameCamera").GetComponent<GameCamera>().yaw = 160);

		if(!player)
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		h = player.GetComponent<Health>();
		
		GUIInputController.Instance.TurnOffByName("MissionObjectives");
		GUIInputController.Instance.TurnOffByName("Status");
		GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
		GUIInputController.Instance.TurnOffByName("NewControls/Pauze");
		GUIInputController.Instance.TurnOffByName("NewControls/Targetting/MissionTimeBG");

		EventManager.OnPickup += OnPickUp;
		EventManager.OnFireInput += OnFired;

		// Empty specials get one charge so the steps can be played. The flags record this so the
		// charges can be removed again at the end.
		if (Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] <= 0)
		{
			Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = 1;
			torpedoWasEmpty = true;
		}
		else
		{
			torpedoCount = Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower];
		}

		if (Account.Instance.SpecialPowerAmounts[SpecialType.Repair] <= 0)
		{
			Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = 1;

			RepairWasEmtpy = true;
		}
		else
		{
			repairCount = Account.Instance.SpecialPowerAmounts[SpecialType.Repair];
		}

		if (Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] <= 0)
		{
			Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = 1;
			AirWasEmtpy = true;
		}
		else
		{
			airCount = Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike];
		}

		Account.Instance.IgnoreSave = true;
	}

	/// <summary>
	/// Counts pickups by type so they can be added on top of the starting amounts; other pickup
	/// types are ignored.
	/// </summary>
	private void OnPickUp(PickupType item1, float item2)
	{
		switch (item1)
		{
			case PickupType.Airstrike:
				pickupAir++;
				break;
			case PickupType.Repair:
				pickupRepair++;
				break;
			case PickupType.Flamethrower:
				pickupTorpedo++;
				break;
		}

		Debug.Log(item1);
	}

	/// <summary>
	/// The steps fire once each, in this order: fire input, target change, one kill, three special
	/// uses, then a repair.
	/// </summary>
	void OnFired()
	{ 
		Next();
        Debug.Log("Gun Fire!");
		EventManager.OnFireInput -= OnFired;
		EventManager.OnTargetChanged += OnTargetChanged;
	}

	void OnTargetChanged(Transform item)
	{
		Next();
        Debug.Log("Targeted something!");
		EventManager.OnTargetChanged -= OnTargetChanged;
		EventManager.OnEnemyKilled += OnEnemyKilled;
	}

	void OnEnemyKilled(Transform item)
	{
		TargetCount++;
		Debug.Log("Enemy Killed, total: " + TargetCount);

		// TargetCount is reused for counting special uses, so it is reset to zero here and again
		// in ShowPoweRups.
		if(TargetCount >= 1)
		{
			Next();
			ShowPoweRups();
			EventManager.OnEnemyKilled -= OnEnemyKilled;
			TargetCount = 0;

            Debug.Log("All targets killed");
		}
	}

	void ShowPoweRups()
	{
		TargetCount = 0;
		GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups");
		// Repair and Fire are hidden in this step, which leaves the other power-up buttons for the
		// three uses counted by OnSpecial.
		GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups/Repair");
		GUIInputController.Instance.TurnOffByName("NewControls/Fire");
		EventManager.OnSpecialUsed += OnSpecial;
		EventManager.OnSpecialUsed += ResetCount;
		EventManager.OnTargetChanged += OnCheckTarget;
	}

	void OnCheckTarget(Transform item)
	{
		target = item;
	}
	/// <summary>
	/// After every use, the used special is refilled to its starting count plus pickups, so the
	/// steps never run out. For example, airCount 1 with no pickups is set back to 1 after each
	/// airstrike.
	/// </summary>
	void ResetCount(SpecialType item1, int item2)
	{
		switch (item1)
		{
			case SpecialType.Airstrike:
				Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = airCount + pickupAir;
				break;
			case SpecialType.Flamethrower:
				Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = torpedoCount + pickupTorpedo;
				break;
			case SpecialType.Repair:
				Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = repairCount + pickupRepair;
				break;
		}
	}

	void OnSpecial(SpecialType item1, int item2)
	{
		TargetCount++; 
		
		if(TargetCount >= 3)
		{ 
			Next();

			EventManager.OnSpecialUsed -= OnSpecial;
			EventManager.OnTargetChanged -= OnCheckTarget;
			ShowHealth();
		}
	}

	void ShowHealth()
	{ 
		GUIInputController.Instance.TurnOnByName("NewControls/Fire");
		GUIInputController.Instance.TurnOnByName("Status");
		GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups/Repair");

		// Health is set to exactly half so there is something to repair; Update only heals when
		// health drops strictly below half.
		h.SetHealth(h.StartHealth * 0.5f);

		EventManager.OnSpecialUsed += OnRepair;
	}

	void OnRepair(SpecialType item1, int item2)
	{
		if(item1 == SpecialType.Repair)
		{   
			EventManager.OnSpecialUsed -= OnRepair;
			Next();

			// The last Next, the mission completion and the deactivation all wait 4 seconds after
			// the repair.
			DOVirtual.DelayedCall(4, CallFinish);
		}
	}

	void CallFinish()
	{
		Next();
		MissionEvents.ExternalCompleteMission();
		gameObject.SetActive(false);
	}
 
	void Update()
	{
		if(h != null)
		{
			// For example, with StartHealth 100 and health 40, this calls RecoverHealth(50).
			if (h.CurrentHealth < (h.StartHealth * 0.5f))
			{
				h.RecoverHealth(h.StartHealth * 0.5f);
			}
		}
	}

	private void OnDestroy()
	{
		// Removing a handler that was never added has no effect, so every step handler is dropped
		// whatever step was reached.
		EventManager.OnSpecialUsed -= OnRepair;
		EventManager.OnSpecialUsed -= OnSpecial;
		EventManager.OnSpecialUsed -= ResetCount;
		EventManager.OnTargetChanged -= OnCheckTarget;
		EventManager.OnTargetChanged -= OnTargetChanged;
		EventManager.OnEnemyKilled -= OnEnemyKilled;
		EventManager.OnPickup -= OnPickUp;
		EventManager.OnFireInput -= OnFired;

		// A special that was given a charge counts from 0, and the others count from their
		// starting amount, plus pickups in both cases. For example, a flamethrower at 0 with one
		// pickup ends at 1, and at 3 with two pickups it ends at 5.
		Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = (AirWasEmtpy? 0 : airCount) + pickupAir;
		Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = (torpedoWasEmpty? 0 : torpedoCount) + pickupTorpedo;
		Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = (RepairWasEmtpy? 0 : repairCount) + pickupRepair;
		Account.Instance.IgnoreSave = false;
		Account.Instance.Save();
	}

	void OnApplicationQuit()
	{
		// Same restore as OnDestroy, but without calling Save.
		Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = (AirWasEmtpy? 0 : airCount) + pickupAir;
		Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = (torpedoWasEmpty? 0 : torpedoCount) + pickupTorpedo;
		Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = (RepairWasEmtpy? 0 : repairCount) + pickupRepair;
		Account.Instance.IgnoreSave = false;
	}
}
