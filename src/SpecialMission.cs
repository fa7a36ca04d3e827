/*
 * Runs a scripted mission as an ordered list of objectives plus a set of global conditions that
 * are checked alongside them. Start registers title, description and rewards with MissionEvents,
 * begins the global objective and then the first objective. Update ticks both while the mission is
 * active. Each objective reports success or failure through its events, and each success advances
 * to the next objective until the list is exhausted, which marks the mission complete. While
 * enabled, it also answers EventManager difficulty requests with a multiplier built from the
 * chosen difficulty and the player's ship index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using WelbeVel;

public class SpecialMission : MonoBehaviour 
{
	[System.Serializable]
	public class MissionReward
	{
		[SerializeField]
		public int SoftCurrencyReward;
		[SerializeField]
		public int HardCurrencyReward;

		public MissionReward() { }
		public MissionReward(int soft, int hard) { SoftCurrencyReward = soft; HardCurrencyReward = hard; }
	}

	public class MissionData
	{
		public readonly string MissionTitle;
		public readonly string MissionDescription;
		public readonly uint MissionNumber;
		public readonly MissionReward EasyReward;
		public readonly MissionReward NormalReward;
		public readonly MissionReward HardReward;

		public MissionData(string missionTitle, string missionDescription, uint missionNumber, MissionReward easyReward, 
			MissionReward normalReward, MissionReward hardReward)
		{
			MissionTitle = missionTitle;
			MissionDescription = missionDescription;
			MissionNumber = missionNumber;
			EasyReward = easyReward;
			NormalReward = normalReward;
			HardReward = hardReward;
		}

		/// <summary>
		/// Difficulty 0, 1 and 2 map to easy, normal and hard; any other value gets a fresh reward
		/// with both amounts zero.
		/// </summary>
		public MissionReward GetDifficultyReward(int difficulty)
		{
			switch(difficulty)
			{
				case 0:
					return EasyReward;
				case 1:
					return NormalReward;
				case 2:
					return HardReward;
			}

			return new MissionReward();
		}
	}

	[SerializeField]
	protected SpecialMissionDataObject Data;

	[SerializeField]
	protected uint MissionNumber = 1;
	public int GetMissionNumber {get{ return (int) MissionNumber;}}

	[SerializeField]
	protected List<MissionObjective> Objectives = new List<MissionObjective>();

	[SerializeField]
	protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>();

	public int CurrentObjectiveIndex { get; protected set;}
	/// <summary>
	/// Yields null once the index has moved past the last objective, which happens when the mission
	/// completes.
	/// </summary>
	public MissionObjective CurrentMissionObjective {get{ return CurrentObjectiveIndex < Objectives.Count ? Objectives[CurrentObjectiveIndex] : null;}}
	public int TotalObjectives {get{ return Objectives == null ? 0 : Objectives.Count;}}

	private GlobalMissionObjective globalObjective;

	/// <summary>
	/// Invoked after every objective success, including the one that finishes the mission.
	/// </summary>
	public Action ObjectiveSuccess;

	/// <summary>
	/// True from Start until the mission completes or fails; it gates Update and both external
	/// handlers.
	/// </summary>
	private bool active = false;

	private void OnEnable()
	{
		EventManager.OnPlayerKilled += MissionEvents_OnExternalFailMission;
		MissionEvents.OnExternalFailMission += MissionEvents_OnExternalFailMission;
		MissionEvents.OnExternalCompleteMission += MissionEvents_OnCompleteMission;
		EventManager.OnRequestDifficulty += EventManager_OnRequestDifficulty;
	}
	private void OnDisable()
	{
		EventManager.OnPlayerKilled -= MissionEvents_OnExternalFailMission;
		MissionEvents.OnExternalFailMission -= MissionEvents_OnExternalFailMission;
		MissionEvents.OnExternalCompleteMission -= MissionEvents_OnCompleteMission;

		EventManager.OnRequestDifficulty -= EventManager_OnRequestDifficulty;

	}

	void MissionEvents_OnExternalFailMission ()
	{
		// A finished mission ignores a later death.
		if(active)
			OnObjectiveFail();
	}


	void MissionEvents_OnCompleteMission ()
	{
		// Each call finishes the current objective and advances, so this runs once per remaining
		// objective: with three objectives and index 1 it calls twice, and the last call clears
		// active.
		while(active)
			OnObjectiveSuccess();
	}

	float EventManager_OnRequestDifficulty ()
	{
		// Stays 1 when no modifier entry exists for the selected difficulty.
		float modifier = 1;
		int DifficultySetting = Singleton<LoadInScenes>.Instance.Difficulty; 

		if(Data.DifficultyModifiers.Count > DifficultySetting)
		{
			SpecialMissionDataObject.Difficulty difficulty = Data.DifficultyModifiers[DifficultySetting];
			
			modifier += difficulty.BaseDifficultyModifier;
			
			// Positive when the player's ship index is above the target ship. Example: base 0.2,
			// target 2, ship 4 and 0.1 per higher ship give 1 + 0.2 + 0.2 = 1.4. Ship 0 with -0.3
			// per lower ship gives 1 + 0.2 - 0.6 = 0.6.
			int shipModifierDiff = Singleton<Account>.Instance.CurrentShipIndex - difficulty.TargetShip;
			
			if(shipModifierDiff >= 0)
				modifier += difficulty.IncreasePerHigherShip * (shipModifierDiff);
			else
				modifier += difficulty.IncreasePerLowerShip * Mathf.Abs(shipModifierDiff);

			modifier =  Mathf.Max(modifier, 0.5f); //We don't want the enmies to not be alive, 0.5f should suffice

			Debug.Log("Current mission modifier is: " + modifier);
		}
		return modifier;
	}

	void Start()
	{
		// Without a localisation ID the fallback is SubTitle, not Title.
		string title = !string.IsNullOrEmpty(Data.TitleLocalisationID) ? I2.Loc.ScriptLocalization.Get(Data.TitleLocalisationID) : Data.SubTitle;

		string description = !string.IsNullOrEmpty(Data.DescriptionLocalisationID) ? I2.Loc.ScriptLocalization.Get(Data.DescriptionLocalisationID) : Data.Description;

		// Mission data is registered before any objective begins.
		MissionEvents.RegisterSpecialMissionData(new MissionData(
		    title,
			description,
			MissionNumber,
			new MissionReward(Data.EasyMoneyReward, Data.EasyGoldReward),
			new MissionReward(Data.MediumMoneyReward, Data.MediumGoldReward),
			new MissionReward(Data.HardMoneyReward, Data.HardGoldReward)));
        
		CurrentObjectiveIndex = 0;
		globalObjective = new GlobalMissionObjective(GlobalConditions);
		globalObjective.Begin();

		// Set before the first objective starts, so an objective that ends inside Begin clears it again.
		active = true;
		StartCurrentObjective();
		MissionEvents.MissionBegin();
	}

	void Update()
	{
		if(active)
		{
			// Only the current objective is ticked; later ones stay idle until
			// StartCurrentObjective reaches them.
			Objectives[CurrentObjectiveIndex].UpdateObjective();
			globalObjective.UpdateObjective();
		}
	}

	void StartCurrentObjective()
	{
		Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
		Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;

		// The global objective is passed by ref, so the objective may replace the shared instance.
		Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
	}

	void OnObjectiveSuccess()
	{
		// Handlers are removed from the finished objective before the index moves, so a late event
		// from it cannot advance the mission again.
		Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
		Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
		CurrentObjectiveIndex++;
		if(CurrentObjectiveIndex < Objectives.Count)
		{
			Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
			MissionEvents.ObjectiveComplete();
			StartCurrentObjective();
		}
		else
		{
			Debug.Log("SPECIAL MISSION COMPLETE");
			active = false;
			MissionEvents.SpecialMissionComplete();
		}

		if(ObjectiveSuccess != null)
			ObjectiveSuccess();
	}

	void OnObjectiveFail()
	{
		// The index stays on the failed objective and is not advanced.
		Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
		Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
		
		Debug.Log("MISSION FAIL");
		MissionEvents.MissionFail();
		active = false;
	}

	public string[] GetSpawnerTags()
	{
		// Global condition tags come first, then each objective's condition tags in order;
		// duplicates and empty tags are kept.
		List<string> temp = new List<string>();
        for (int i = 0; i < GlobalConditions.Count; i++)
        {
            temp.Add(GlobalConditions[i].SpawnerTag);
        }
		for (int i = 0; i < Objectives.Count; i++)
		{
			for (int j = 0; j < Objectives[i].ObjectiveConditionData.Count; j++)
			{
                temp.Add(Objectives[i].ObjectiveConditionData[j].SpawnerTag);
			}
		}
		return temp.ToArray();
	}
}
