/*
 * Fills the mission briefing panel's text fields in response to campaign, mission and
 * special-mission selection events. A campaign selection sets the episode title and then shows
 * that episode's first mission. Showing a mission reads its data asset from the Database singleton
 * and resolves a localised or raw title and description. It also clears the overview text and
 * shows the money and gold rewards for the current difficulty, reduced for missions already
 * completed at that difficulty.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class MissionDescriptions : MonoBehaviour
{
    [System.Serializable]
    public class Components
    {
        public Text episodeTitle;
        public Text missionNumber, missionTitle, missionDescription, missionOverview;
        public Text gold, money;
    }

    [Serializable]
    public class MissionReward
    {
        public int moneyReward, goldReward;
    }

    [Serializable]
    public class missiondata
    {
        public string missionNumber;
        public string missionTitle;
        [TextArea]
        public string description;
        [TextArea]
        public string missionOverview;

        public MissionReward Normal, Hard, Veteran;
    }

    [SerializeField] public Components DescriptionComponents;

    [SerializeField]
    public List<string> episodeTitlesData = new List<string>();

    private Localize localise;

    void OnEnable()
    { 
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnSetSpecialMission += EventManager_SetSpecialMission;
        // Calling the handler directly on every enable shows episode one and mission 1 without
        // waiting for a selection event.
        EventManager_SetCampaign(0);
    }

    void OnDisable()
    {
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnSetSpecialMission -= EventManager_SetSpecialMission;
    }

    void Awake()
    {
        localise = GetComponent<Localize>();

    }

    void EventManager_SetMission(int item)
    {
        MissionDataObject data = WelbeVel.Singleton<Database>.Instance.GetMission(item);
        // Every % in the localised template is replaced with the mission number, so item 4 shows 4
        // in its place.
        DescriptionComponents.missionNumber.text = ScriptLocalization.Get("Missions Screen/Mission Text").Replace("%", item.ToString());

        if (string.IsNullOrEmpty(data.TitleLocalisationID))
        {
            // Falls back to SubTitle, as Mission.Start does.
            DescriptionComponents.missionTitle.text = data.SubTitle;
        }
        else
        {
            DescriptionComponents.missionTitle.text = ScriptLocalization.Get(data.TitleLocalisationID);
        }

        if (string.IsNullOrEmpty(data.DescriptionLocalisationID))
        {
            DescriptionComponents.missionDescription.text = data.Description;
        }
        else
        {
            DescriptionComponents.missionDescription.text = ScriptLocalization.Get(data.DescriptionLocalisationID);
        }
        DescriptionComponents.missionOverview.text = string.Empty;

        int soft1, hard1;
        // The reward tier follows GetReward's mapping of the currently selected difficulty.
        data.GetReward(WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, out soft1, out hard1);

        //a mission that is already completed only pays half the money and no gold
        if (LevelManager.IsLevelCompleted(item,WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty))
        {
            // Integer division rounds down, so 75 money shows as 37.
            soft1 /= 2;
            hard1 = 0;
        }

        DescriptionComponents.gold.text = hard1.ToString();
        DescriptionComponents.money.text = soft1.ToString();
    }

    /// <summary>
    /// Same steps as EventManager_SetMission, but with the special mission asset and its own
    /// completion record.
    /// </summary>
    void EventManager_SetSpecialMission(int item)
    {
        SpecialMissionDataObject data = WelbeVel.Singleton<Database>.Instance.GetSpecialMission(item);
        DescriptionComponents.missionNumber.text = ScriptLocalization.Get("Missions Screen/Mission Text").Replace("%", item.ToString());

        if (string.IsNullOrEmpty(data.TitleLocalisationID))
        {
            DescriptionComponents.missionTitle.text = data.SubTitle;
        }
        else
        {
            DescriptionComponents.missionTitle.text = ScriptLocalization.Get(data.TitleLocalisationID);
        }

        if (string.IsNullOrEmpty(data.DescriptionLocalisationID))
        {
            DescriptionComponents.missionDescription.text = data.Description;
        }
        else
        {
            DescriptionComponents.missionDescription.text = ScriptLocalization.Get(data.DescriptionLocalisationID);
        }
        DescriptionComponents.missionOverview.text = string.Empty;

        int soft1, hard1;
        data.GetReward(WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, out soft1, out hard1);

        //a mission that is already completed only pays half the money and no gold
        if (LevelManager.IsSpecialMissioncompleted(item, WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty))
        {
            soft1 /= 2;
            hard1 = 0;
        }

        DescriptionComponents.gold.text = hard1.ToString();
        DescriptionComponents.money.text = soft1.ToString();
    }

    /// <summary>
    /// The episode index picks the mission shown first: 0 to 4 open missions 1, 4, 11, 18 and 25;
    /// other values only change the title.
    /// </summary>
    void EventManager_SetCampaign(int item)
    {
        if (WelbeVel.Singleton<LoadInScenes>.Instance.isSpecialMission)
        {
            // In special-mission mode this fixed string replaces the localised episode name.
            DescriptionComponents.episodeTitle.text = "Special Missions";
        }
        else
        {
            // The key uses the 1-based episode number, so item 2 looks up "Episodes/Episode 03
            // Title".
            DescriptionComponents.episodeTitle.text = ScriptLocalization.Get("Episodes/Episode 0" + (item + 1) + " Title");
        }

        // This switch runs in both modes, so it shows a regular mission even while special-mission
        // mode is set.
        switch (item)
        {
            case 0:
                EventManager_SetMission(1);
                break;
            case 1:
                EventManager_SetMission(4);
                break;
            case 2:
                EventManager_SetMission(11);
                break;
            case 3:
                EventManager_SetMission(18);
                break;
            case 4:
                EventManager_SetMission(25);
                break;
            default:
                break;
        }
    }
}
