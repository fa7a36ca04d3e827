/*
 * Tracks which campaign, mission, special mission, daily mission and difficulty the player picked,
 * and swaps Unity scenes to match. Selections arrive through EventManager events before a load is
 * started, and those same fields are read by LevelManager and by the unload code. Each loader
 * clears the shared asyncOperators list, queues a campaign scene plus additive Essentials,
 * result-animation and mission scenes, then starts ProcessSceneLoading. That coroutine shows the
 * loading screen, polls the queued operations until all finish, then hides the screen or hands off
 * to a fake load and raises OnDoneHandler. The restart, next-mission and menu handlers unload the
 * current scenes first and then call a loader.
 */
using BehaviorDesigner.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using DG.Tweening;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;
using WelbeVel.Analytics;

public class LoadInScenes : Singleton<LoadInScenes>
{
    /// <summary>
    /// Gets the current mission index.
    /// </summary>
    /// <value>
    /// The current mission index.
    /// </value>
    [HideInInspector]
    public int CurrentMission
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the current campaign index.
    /// </summary>
    /// <value>
    /// The current campaign index.
    /// </value>
    [HideInInspector]
    public int CurrentCampaign
    {
        get;
        protected set;
    }

    public string selectedCampaign;
    public string selectedMission;
    /// <summary>
    /// Set only through the OnSetDifficulty handler; LevelManager builds its completion keys from
    /// it.
    /// </summary>
    [HideInInspector]
    public int Difficulty;

    /// <summary>
    /// LoadDailyMission turns this off for one load; ProcessSceneLoading turns it back on when it
    /// hides the screen without an ad.
    /// </summary>
    public bool ShowAdvertisement = true;
    public bool ShowMissionScreen;

    /// <summary>
    /// Raised at the end of every ProcessSceneLoading run, after the loading screen is hidden or
    /// handed to the fake load.
    /// </summary>
    public static event Action OnDoneHandler;

    /// <summary>
    /// These two flags pick which campaign and mission scenes LoadScenes and UnloadMissionScenes
    /// use; the mission, special-mission and daily setters each reset them.
    /// </summary>
    public bool isDailyMission;
    public bool isSpecialMission; 
    public int dailyMissionNumber;

    /// <summary>
    /// currentSpecialMission is the Index of the specialmission 
    /// </summary>
    [HideInInspector]
    public int CurrentSpecialMission
    {
        get;
        protected set;
    }

    /// <summary>
    /// The daily mission number, kept apart from CurrentMission so that the daily unload and
    /// GetDailyCampaignScene still name the right scenes.
    /// </summary>
    private int dmNumber;

    /// <summary>
    /// The defaults mean a load before any selection uses Mission1 in the Bulge campaign scene.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CurrentMission = 1;
        CurrentCampaign = 1;
    }

    /// <summary>
    /// Shared queue: each loader clears it and adds its operations, and ProcessSceneLoading removes
    /// each one once it reports isDone.
    /// </summary>
    private List<AsyncOperation> asyncOperators = new List<AsyncOperation>();
    private int currentLevel;

    /// <summary>
    /// Gets the current level.
    /// </summary>
    /// <value>
    /// The current level.
    /// </value>
    public int CurrentLevel { get { return currentLevel; } }


    /// <summary>
    /// LevelManager listens to several of these same events, so both objects see one selection.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetDifficulty += EventManager_SetDifficulty;
        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnSetSpecialMission += EventManager_SetSpecialMission;
        EventManager.OnLoadNextMission += EventManager_LoadNextMission;
        EventManager.OnRestartMission += EventManager_RestartMission;
        EventManager.OnLoadMenu += EventManager_LoadMenu;
        EventManager.OnRestartEndless += EventManager_RestartEndless;
    }

    private void OnDisable()
    {
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetDifficulty -= EventManager_SetDifficulty;
        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnSetSpecialMission -= EventManager_SetSpecialMission;
        EventManager.OnLoadNextMission -= EventManager_LoadNextMission;
        EventManager.OnRestartMission -= EventManager_RestartMission;
        EventManager.OnLoadMenu -= EventManager_LoadMenu;
        EventManager.OnRestartEndless -= EventManager_RestartEndless;
    }

    /// <summary>
    /// Handles the OnSetCampaign event.
    /// </summary>
    /// <param name="item">The item.</param>
    private void EventManager_SetCampaign(int item)
    {
        // The event index is zero-based and the stored campaign is one-based, so item 0 becomes
        // campaign 1 (Bulge); CurrentMission is left as it was.
        CurrentCampaign = item + 1;
    }

    /// <summary>
    /// Handles the OnSetMission event.
    /// </summary>
    private void EventManager_SetMission(int item)
    {
        // Picking a normal mission clears both flags, so the next load uses the Mission scene and
        // the CurrentCampaign scene.
        CurrentMission = item;
        isDailyMission = false;
        isSpecialMission = false;
    }

    private void EventManager_SetSpecialMission(int item)
    {
        CurrentSpecialMission = item;
        // Choosing a special mission clears the daily flag.
        isDailyMission = false;
        isSpecialMission = true;

    }

    /// <summary>
    /// Handles the OnSetDifficulty event.
    /// </summary>
    /// <param name="item">The item.</param>
    private void EventManager_SetDifficulty(SharedInt item)
    {
        Debug.Log("Difficulty is now: " + item.Value);
        // The SharedInt is also written into the behaviour-tree global variable "DifficultyLevel"
        // so trees read the same difficulty.
        GlobalVariables.Instance.SetVariable("DifficultyLevel", item);

        Difficulty = item.Value;
    }

    public void StartScenes()
    {
        LoadScenes();
    }

    public void StartScenesSpecial()
    {
        LoadScenesSpecial();
    }
    /// <summary>
    /// Unloads all base Scenes.
    /// </summary>
    private void UnloadBaseScenes()
    {
        // Each scene is unloaded only if it is loaded, and none of these unloads is awaited.
        if (SceneManager.GetSceneByName("Essentials").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Essentials");
        }

        if (SceneManager.GetSceneByName("VictoryAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("VictoryAnimation");
        }

        if (SceneManager.GetSceneByName("DefeatAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("DefeatAnimation");
        }

        if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessClearAnimation");
        }

        if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessFailAnimation");
        }
    }

    /// <summary>
    /// Unloads the mission scene and, in some cases, its campaign scene. The campaign scene goes
    /// when forceUnload is set, or when the mission scene was not loaded and the mission ends its
    /// campaign. Example: mission 3 in campaign 1 with Mission3 not loaded unloads CampaignBulge,
    /// but with Mission3 loaded it keeps it.
    /// </summary>
    private void UnloadMissionScenes(int mission, int campaign, bool forceUnload = false)
    {
        if (!isDailyMission)
        {
            string currentScene = "Mission" + mission;
            string currentSpecialMissionScene = "SpecialMission" + CurrentSpecialMission;
            string currentCampaign = "Campaign" + GetCampaignName(campaign);
            bool isMission = false;
            bool lastMissionOfCampaign = LevelManager.IsLastLevelOfCampaign(mission, campaign);

            // Special missions run inside CampaignBulge, so that name replaces the campaign
            // computed above.
            if (isSpecialMission)
            {
                SceneManager.UnloadSceneAsync(currentSpecialMissionScene);
                currentCampaign = "CampaignBulge";

            }
            if (mission >= 0)
            {
                // The assignment records whether the mission scene was loaded, and that result
                // decides the campaign unload below.
                if (isMission = SceneManager.GetSceneByName(currentScene).isLoaded)
                {
                    SceneManager.UnloadSceneAsync(currentScene);
                }
            }

            if ((forceUnload ||
                (!isMission &&
                 lastMissionOfCampaign &&
                 campaign >= 0)) &&
                 SceneManager.GetSceneByName(currentCampaign).isLoaded)
            {
                SceneManager.UnloadSceneAsync(currentCampaign);
            }
        }
        else
        {
            // Daily missions unload by dmNumber and by the daily campaign scene name, with no
            // isLoaded check.
            SceneManager.UnloadSceneAsync("Mission" + dmNumber);
            SceneManager.UnloadSceneAsync(GetDailyCampaignScene());
        }
    }

    private void UnloadEndless()
    {
        if (SceneManager.GetSceneByName("CampaignBulge").isLoaded)
        {
            SceneManager.UnloadSceneAsync("CampaignBulge");
        }
        if (SceneManager.GetSceneByName("Endless").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Endless");
        }
    }

    public void LoadEndless()
    {
        // Tweens are killed without completing before the scenes they drive are replaced.
        DOTween.KillAll(false);
        asyncOperators.Clear();

        // Single mode replaces every loaded scene, so the additive scenes queued after it join a
        // fresh set.
        asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));

        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("Endless", LoadSceneMode.Additive));

        StartCoroutine(ProcessSceneLoading());
    }

    public void ReloadAnimationScenes()
    {
        // The unloads are not awaited; only the two reloads go into the queue that
        // ProcessSceneLoading waits on.
        asyncOperators.Clear();

        if (SceneManager.GetSceneByName("EndlessClearAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessClearAnimation");
        }
        if (SceneManager.GetSceneByName("EndlessFailAnimation").isLoaded)
        {
            SceneManager.UnloadSceneAsync("EndlessFailAnimation");
        }


        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessClearAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("EndlessFailAnimation", LoadSceneMode.Additive));
        StartCoroutine(ProcessSceneLoading());
    }
    /// <summary>
    /// Loads specific level scenes.
    /// </summary>
    public void LoadScenes()
    {
        DOTween.KillAll(false);

        asyncOperators.Clear(); // make sure the list is cleared

        Debug.Log("Current mission is: " + CurrentMission);
        Debug.Log("Current campaign is: " + CurrentCampaign);

        // Special missions use CampaignBulge and daily missions use the scene picked by dmNumber;
        // otherwise the name comes from CurrentCampaign.
        string campaignScene = "Campaign" + GetCampaignName(CurrentCampaign);
        if (isSpecialMission)
        {
            campaignScene = "CampaignBulge";
        }
        else if (isDailyMission)
        {
            campaignScene = GetDailyCampaignScene();
        }
        // The campaign scene loads in Single mode only when it is not already loaded. After a
        // restart or next mission that kept it, only the additive scenes below load.
        if (!SceneManager.GetSceneByName(campaignScene).isLoaded)
        {
            asyncOperators.Add(SceneManager.LoadSceneAsync(campaignScene, LoadSceneMode.Single));
        }

        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));

        // The mission scene comes from CurrentMission or CurrentSpecialMission, depending on the
        // flag.
        if (!isSpecialMission)
        {
            asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + CurrentMission, LoadSceneMode.Additive));
        }
        else
        {
            asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));
        }

        // Actually starting to process the loading.
        StartCoroutine(ProcessSceneLoading());
    }
    /// <summary>
    /// Same sequence as the special branch of LoadScenes, but it reads no flags and does not set
    /// isSpecialMission.
    /// </summary>
    public void LoadScenesSpecial()
    {
        DOTween.KillAll(false);

        asyncOperators.Clear(); // make sure the list is cleared

        Debug.Log("Current special mission is: " + CurrentSpecialMission);

        if (!SceneManager.GetSceneByName("CampaignBulge").isLoaded)
        {
            asyncOperators.Add(SceneManager.LoadSceneAsync("CampaignBulge", LoadSceneMode.Single));
        }

        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));


        asyncOperators.Add(SceneManager.LoadSceneAsync("SpecialMission" + CurrentSpecialMission, LoadSceneMode.Additive));

        // Actually starting to process the loading.
        StartCoroutine(ProcessSceneLoading());
    }

    /// <summary>
    /// Sets the mission, campaign and flags itself, so no Set events are needed beforehand. The
    /// campaign scene always loads in Single mode.
    /// </summary>
    public void LoadDailyMission(int missionNumber)
    {
        dmNumber = missionNumber;
        CurrentMission = dmNumber;
        CurrentCampaign = GetCampaign(dmNumber);
        isDailyMission = true;
        isSpecialMission = false;

        DOTween.KillAll(false);

        asyncOperators.Clear(); // make sure the list is cleared


        asyncOperators.Add(SceneManager.LoadSceneAsync(GetDailyCampaignScene(), LoadSceneMode.Single));

        asyncOperators.Add(SceneManager.LoadSceneAsync("Essentials", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("VictoryAnimation", LoadSceneMode.Additive));

        asyncOperators.Add(SceneManager.LoadSceneAsync("DefeatAnimation", LoadSceneMode.Additive));
        asyncOperators.Add(SceneManager.LoadSceneAsync("Mission" + dmNumber, LoadSceneMode.Additive));

        Instance.ShowAdvertisement = false;

        // Actually starting to process the loading.
        StartCoroutine(ProcessSceneLoading());
    }
    /// <summary>
    /// Handles the OnLoadNextMission event.
    /// </summary>
    private void EventManager_LoadNextMission()
    {
        // The unload must run before CurrentMission is incremented so that the old mission and
        // campaign scenes are the ones removed.
        UnloadMissionScenes(CurrentMission, CurrentCampaign);

        UnloadBaseScenes();

        UnloadEndless();

        CurrentMission++;

        // Recomputed from the new mission number, for example mission 3 going to 4 moves from
        // campaign 1 to 2.
        CurrentCampaign = GetCampaign(CurrentMission);

        LoadScenes();
    }

    /// <summary>
    /// The campaign scene of the current daily mission. It is chosen by mission number, which
    /// differs from the GetCampaign mapping; loading, restarting and unloading all use it.
    /// </summary>
    private string GetDailyCampaignScene()
    {
        if (dmNumber < 11)
        {
            return "CampaignBaltics";
        }

        if (dmNumber < 18)
        {
            return "CampaignElAlamein";
        }

        return "CampaignBulge";
    }

    /// <summary>
    /// Gets the campaign.
    /// </summary>
    /// <param name="mission">The mission.</param>
    /// <returns></returns>
    private int GetCampaign(int mission)
    {
        // Missions 1 to 3 map to campaign 1, 4 to 10 to 2, 11 to 17 to 3, 18 to 24 to 4, and 25
        // and above to 5. Zero or negative values give 1.
        if (mission < 4)
        {
            return 1;
        }

        if (mission < 11)
        {
            return 2;
        }

        if (mission < 18)
        {
            return 3;
        }

        if (mission < 25)
        {
            return 4;
        }

        return 5;
    }

    /// <summary>
    /// Gets the name of the campaign.
    /// </summary>
    /// <param name="campaign">The campaign.</param>
    /// <returns></returns>
    private string GetCampaignName(int campaign)
    {
        // Campaign 5 loads the ElAlamein scene, and campaign 4 or any other value falls through to
        // Bulge.
        switch (campaign)
        {
            case 1:
                return "Bulge";
            case 2:
                return "Baltics";
            case 3:
            case 5:
                return "ElAlamein";
            default:
                return "Bulge";
        }
    }



    /// <summary>
    /// Handles the loading of the selected scenes.
    /// </summary>
    /// <returns></returns>
    public IEnumerator ProcessSceneLoading()
    {
        // If nothing was queued, the wait loop is skipped and the coroutine finishes in the same
        // frame.
        LoadingScreen.Instance.ShowLoadingScreen();

        Debug.LogWarning("<color=green>Would show Heyzap banner ad here</color>");
        if (ChiefMediationHandler.Instance != null)
        {
            ChiefMediationHandler.Instance.ShowBanner();
        }

        while (asyncOperators.Count > 0)
        {
            // The loop walks backwards so that RemoveAt does not shift an entry that has not been
            // checked yet.
            for (var i = asyncOperators.Count - 1; i >= 0; i--)
            {
                if (asyncOperators[i].isDone)
                {
                    asyncOperators.RemoveAt(i);
                }
            }
            yield return null;
        }

        // When an ad may be shown, the loading screen stays up through LoadFake instead of being
        // hidden.
        if (Account.Instance.CanShowAd && ShowAdvertisement)
        {
            LoadingScreen.Instance.LoadFake();
        }
        else
        {
            LoadingScreen.Instance.HideLoadingScreen();
            ShowAdvertisement = true;
        }
        if (ChiefMediationHandler.Instance != null)
        {
            ChiefMediationHandler.Instance.HideBanner();
        }
        if (OnDoneHandler != null)
            OnDoneHandler();
    }


    /// <summary>
    /// Handles the OnRestartMission event.
    /// </summary>
    private void EventManager_RestartMission()
    {
        // CurrentMission and CurrentCampaign stay unchanged, so LoadScenes reloads the same
        // mission. The campaign scene is usually kept, because the mission scene was loaded.
        UnloadBaseScenes();

        UnloadEndless();

        UnloadMissionScenes(CurrentMission, CurrentCampaign);

        LoadScenes();
    }
    private void EventManager_RestartEndless()
    {
        UnloadBaseScenes();

        UnloadEndless();

        LoadEndless();
    }

    /// <summary>
    /// Handles the OnLoadMenu event.
    /// </summary>
    private void EventManager_LoadMenu()
    {
        // forceUnload removes the campaign scene even mid-campaign. GUI loads in the default
        // Single mode, so it replaces whatever is still loaded.
        UnloadBaseScenes();

        UnloadMissionScenes(CurrentMission, CurrentCampaign, true);

        UnloadEndless();

        asyncOperators.Clear();

        asyncOperators.Add(SceneManager.LoadSceneAsync("GUI"));

        StartCoroutine(ProcessSceneLoading());
    }
}
