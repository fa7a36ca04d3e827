/*
 * Runs one mission in a scene. Start registers the mission's title, description and per-difficulty
 * rewards through MissionEvents, begins a global objective built from GlobalConditions, then
 * starts the objectives in list order. A success moves CurrentObjectiveIndex to the next
 * objective. The last success, or any failure, clears active and raises the mission's complete or
 * fail event. While active, Update ticks the current objective and the global objective each
 * frame, and the class answers difficulty requests with an enemy-stats multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Holds the text and rewards passed to MissionEvents.RegisterMissionData; Start resolves the
    /// title and description to display text before building it.
    /// </summary>
    public class MissionData
    {
        public readonly string MissionTitle;
        public readonly string MissionDescription;
        public readonly uint MissionNumber;
        public readonly MissionReward EasyReward;
        public readonly MissionReward NormalReward;
        public readonly MissionReward HardReward;

        public MissionData(string missionTitle, string missionDescription, uint missionNumber, MissionReward easyReward, MissionReward normalReward, MissionReward hardReward)
        {
            MissionTitle = missionTitle;
            MissionDescription = missionDescription;
            MissionNumber = missionNumber;
            EasyReward = easyReward;
            NormalReward = normalReward;
            HardReward = hardReward;
        }

        /// <summary>
        /// Difficulty 0, 1 and 2 map to the easy, normal and hard rewards; any other value, such as
        /// 3 or -1, yields a new reward with both amounts zero.
        /// </summary>
        public MissionReward GetDifficultyReward(int difficulty)
        {
            switch (difficulty)
            {
                case 0:
                    return EasyReward;
                case 1:
                    return NormalReward;
                case 2:
                    return HardReward;
                default:
                    return new MissionReward();
            }
        }
    }


    [Serializable]
    public class MissionReward
    {
        [SerializeField] public int SoftCurrencyReward;
        [SerializeField] public int HardCurrencyReward;

        public MissionReward()
        {
        }

        public MissionReward(int soft, int hard)
        {
            SoftCurrencyReward = soft;
            HardCurrencyReward = hard;
        }
    }

    [SerializeField] protected MissionDataObject Data;

    [SerializeField] protected uint MissionNumber = 1;
    [SerializeField] protected List<MissionObjective> Objectives = new List<MissionObjective>();
    [SerializeField] protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>();
    /// <summary>
    /// Raised after every objective success, including the final one, once that step's mission
    /// events have fired.
    /// </summary>
    public Action ObjectiveSuccess;

    /// <summary>
    /// It equals Objectives.Count once the last objective has succeeded, which is why
    /// CurrentMissionObjective checks the bound and returns null past the end.
    /// </summary>
    public int CurrentObjectiveIndex { get; protected set; }
    public MissionObjective CurrentMissionObjective => CurrentObjectiveIndex < Objectives.Count ? Objectives[CurrentObjectiveIndex] : null;
    public int TotalObjectives => Objectives?.Count ?? 0;

    public int GetMissionNumber => (int)MissionNumber;
    private GlobalMissionObjective globalObjective;

    /// <summary>
    /// True from Start until the last objective succeeds or any failure; Update and the external
    /// fail and complete handlers do nothing while it is false.
    /// </summary>
    private bool active;

    void OnEnable()
    {
        // Player death goes to the same handler as an external fail.
        EventManager.OnPlayerKilled += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission += MissionEvents_OnCompleteMission;
        EventManager.OnRequestDifficulty += EventManager_OnRequestDifficulty;
    }

    void OnDisable()
    {
        EventManager.OnPlayerKilled -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission -= MissionEvents_OnCompleteMission;
        EventManager.OnRequestDifficulty -= EventManager_OnRequestDifficulty;
    }

    void MissionEvents_OnExternalFailMission()
    {
        // A finished mission ignores a later death.
        if (active)
        {
            OnObjectiveFail();
        }
    }

    /// <summary>
    /// Forces completion by reporting success repeatedly: each call advances one objective, and the
    /// last success clears active. With three objectives and the second running, it calls
    /// OnObjectiveSuccess twice.
    /// </summary>
    void MissionEvents_OnCompleteMission()
    {
        while (active)
        {
            OnObjectiveSuccess();
        }
    }

    /// <summary>
    /// Returns 1 plus the tier's base modifier plus a per-ship step. For example, base 0.2, target
    /// ship 2, current ship 4 and 0.1 per higher ship give 1 + 0.2 + 0.2 = 1.4. A difficulty with
    /// no entry in DifficultyModifiers returns 1.
    /// </summary>
    float EventManager_OnRequestDifficulty()
    {
        float currentMissionModifier = 1;

        int difficulty = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        if (Data.DifficultyModifiers.Count > difficulty)
        {
            MissionDataObject.Difficulty data = Data.DifficultyModifiers[difficulty];
            currentMissionModifier += data.BaseDifficultyModifier; 

            int shipDifference = WelbeVel.Singleton<Account>.Instance.CurrentShipIndex - data.TargetShip;
            if (shipDifference >= 0)
            {
                currentMissionModifier += data.IncreasePerHigherShip * shipDifference;
            }
            else
            {
                // Abs keeps the step count positive, so the sign of IncreasePerLowerShip decides
                // whether weaker ships raise or lower the multiplier.
                currentMissionModifier += data.IncreasePerLowerShip * Mathf.Abs(shipDifference);
            }

            // Floors the result, so a computed 0.3 becomes 0.5.
            currentMissionModifier = Mathf.Max(currentMissionModifier, 0.5f);

            Debug.Log("Current mission modifier is: " + currentMissionModifier);
        }

        return currentMissionModifier;
    }

    private void Start()
    {
        // With no localisation ID, the title falls back to SubTitle, not Title, and the
        // description to the raw Description.
        MissionData missionData = new MissionData(
            string.IsNullOrEmpty(Data.TitleLocalisationID) ? Data.SubTitle : ScriptLocalization.Get(Data.TitleLocalisationID),
            string.IsNullOrEmpty(Data.DescriptionLocalisationID) ? Data.Description : ScriptLocalization.Get(Data.DescriptionLocalisationID),
            MissionNumber,
            new MissionReward(Data.EasyMoneyReward, Data.EasyGoldReward),
            new MissionReward(Data.MediumMoneyReward, Data.MediumGoldReward),
            new MissionReward(Data.HardMoneyReward, Data.HardGoldReward));

        MissionEvents.RegisterMissionData(missionData);

        CurrentObjectiveIndex = 0;

        // The global objective starts first because StartCurrentObjective passes it by reference
        // into the first objective's Begin.
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        globalObjective.Begin();
        // Set before the first objective starts, so an objective that ends inside Begin clears it
        // again and a finished mission never stays active.
        active = true;
        StartCurrentObjective();
        MissionEvents.MissionBegin();
    }

    void Update()
    {
        if (active)
        {
            // The index is always in range here, because the call that moves it past the last
            // objective also clears active.
            Objectives[CurrentObjectiveIndex].UpdateObjective();
            globalObjective.UpdateObjective();
        }
    }

    /// <summary>
    /// Subscribing before Begin lets an objective that ends during Begin still reach this mission;
    /// the ref argument lets Begin replace the globalObjective field.
    /// </summary>
    void StartCurrentObjective()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;

        Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
    }

    void OnObjectiveSuccess()
    {
        // Unsubscribes from the finished objective before the index moves on, since afterwards the
        // index names the next one.
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;

        ++CurrentObjectiveIndex;

        if (CurrentObjectiveIndex < Objectives.Count)
        {
            // The index is already incremented, so after the first objective this logs OBJECTIVE 1
            // COMPLETE; ObjectiveComplete fires only for non-final objectives.
            Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
            MissionEvents.ObjectiveComplete();
            StartCurrentObjective();
        }
        else
        {
            Debug.Log("MISSION COMPLETE");

            active = false;
            MissionEvents.MissionComplete();
        }

        if (ObjectiveSuccess != null)
        {
            ObjectiveSuccess();
        }
    }

    void OnObjectiveFail()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;

        // MissionFail listeners run while active is still true; it is cleared only afterwards.
        Debug.Log("MISSION FAIL");
        MissionEvents.MissionFail();
        active = false;
    }

    /// <summary>
    /// Collects global condition tags first, then each objective's condition tags in list order,
    /// keeping duplicates and nulls.
    /// </summary>
    public string[] GetSpawnerTags()
    {
        var tags = new List<string>();

        for (var c = 0; c < GlobalConditions.Count; ++c)
        {
            tags.Add(GlobalConditions[c].SpawnerTag);
        }

        for (var o = 0; o < Objectives.Count; ++o)
        {
            for (var c = 0; c < Objectives[o].ObjectiveConditionData.Count; ++c)
            {
                tags.Add(Objectives[o].ObjectiveConditionData[c].SpawnerTag);
            }
        }

        return tags.ToArray();
    }
}
