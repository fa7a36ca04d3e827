using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that holds campaign and special-mission unlock progress and the per-mission
/// difficulty unlocks, loaded from player prefs on Start.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public const int LastspecialMissionIndex = 1;
    /// <summary>
    /// The current level number.
    /// </summary>
    private int currentLevel = 1;
    /// <summary>
    /// The current level number.
    /// </summary>
    public int CurrentLevel { get { return currentLevel; } }
    /// <summary>
    /// The current special mission number.
    /// </summary>
    private int currentSpecialMission = 1;
    /// <summary>
    /// The current special mission number.
    /// </summary>
    public int CurrentspecialMission { get { return currentSpecialMission; } }
    /// <summary>
    /// The current unlocked levels of the player.
    /// </summary>
    private int unlockedLevels;

    /// <summary>
    /// The current unlocked Special Mission of the players 
    /// </summary>
    private int unlockedSpecialMissions;
    /// <summary>
    /// The current unlocked levels of the player.
    /// </summary>
    public int UnlockedLevels { get { return unlockedLevels; } }

    public int UnlockedSpecialMissions { get { return unlockedSpecialMissions; } }

    /// <summary>
    /// Indexed by mission number; each entry is the highest completed difficulty plus one, and 0
    /// means nothing unlocked. Index 0 is padding because missions start at 1.
    /// </summary>
    protected List<int> _difficultyUnlocked = new List<int>();

    /// <summary>
    /// Indexed by special mission number, as _difficultyUnlocked is by mission.
    /// </summary>
    protected List<int> _specialDifficultyUnlocked = new List<int>();

    private int lastNewCompletedLevel = -1;

    private int lastSpecialMissionCompleted = -1;

    /// <summary>
    /// A second copy arriving with a reloaded scene destroys itself, so only the first instance
    /// keeps its events and progress.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(Instance);
    }

    private void Start()
    {
        Load();
    }
    /// <summary>
    /// Registers the events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnMissionComplete += EventManager_OnMissionComplete;
        EventManager.OnSetMission += EventManager_SetMission;
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetSpecialMission += EventManager_SetSpecialMission;
    }
    /// <summary>
    /// Unregisters the events
    /// </summary>
    private void OnDisable()
    {
        EventManager.OnMissionComplete -= EventManager_OnMissionComplete;
        EventManager.OnSetMission -= EventManager_SetMission;
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetSpecialMission -= EventManager_SetSpecialMission;
    }

    /// <summary>
    /// Handles the OnSetCampaign event.
    /// </summary>
    /// <param name="item">The current campaign.</param>
    private void EventManager_SetCampaign(int item)
    {
        // Maps a campaign enum to the first mission of that campaign. The starts 1, 4, 11, 18 and
        // 25 must match GetCampaignLevels.
        switch (item)
        {
            case (int)CurrentCampaign.bulge:
                currentLevel = 1;
                break;
            case (int)CurrentCampaign.baltics:
                currentLevel = 4;
                break;
            case (int)CurrentCampaign.elAlamein:
                currentLevel = 11;
                break;
            case (int)CurrentCampaign.berlin:
                currentLevel = 18;
                break;
            case (int)CurrentCampaign.tunisia:
                currentLevel = 25;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns 0 for any mission beyond the stored list, so missions that were never saved count as
    /// having no extra difficulty.
    /// </summary>
    public int GetDifficultyUnlocked(int level)
    {
        if (level < _difficultyUnlocked.Count)
            return _difficultyUnlocked[level];

        return 0;
    }
    public int GetSpecialDifficultyUnlocked(int level)
    {
        if (level < _specialDifficultyUnlocked.Count)
            return _specialDifficultyUnlocked[level];

        return 0;
    }

    /// <summary>
    /// Loads the level data based on previous saves.
    /// </summary>
    protected void Load()
    {
        unlockedLevels = SecurePlayerPrefs.GetInt("completedLevel", 1);
        unlockedSpecialMissions = SecurePlayerPrefs.GetInt("completedSpecialMission", 1);
        // A missing or empty saved string falls back to an empty list through the null check, so
        // the lists are never null after Load.
        _difficultyUnlocked = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("DifficultyUnlocked", string.Empty)) ?? new List<int>();
        _specialDifficultyUnlocked = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("SpecialDifficultyUnlocked", string.Empty)) ?? new List<int>();
    }

    /// <summary>
    /// Handles the OnSetMission event.
    /// </summary>
    /// <param name="item">The current mission.</param>
    private void EventManager_SetMission(int item)
    {
        currentLevel = item;
    }

    /// <summary>
    /// Handles the OnSetSpecialMission event.
    /// </summary>
    /// <param name="item">The current special mission.</param>
    private void EventManager_SetSpecialMission(int item)
    {
        currentSpecialMission = item;
    }
    /// <summary>
    /// Handles the OnMissionComplete event.
    /// </summary>
    private void EventManager_OnMissionComplete()
    {
        // Special missions are routed away before any campaign keys are touched, so the two kinds
        // of progress never mix.
        if (WelbeVel.Singleton<LoadInScenes>.Instance.isSpecialMission)
        {
            EventManager_OnSpecialMissionComplete();
            return;
        }
        // Reset on every completion so that DidJustComplete only reports the mission that was just
        // finished.
        lastNewCompletedLevel = -1;

        // Remember the level if it's the first time we've completed it.
        if (PlayerPrefs.GetInt("Completed" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, 0) == 0)
        {
            lastNewCompletedLevel = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;
        }

        // If the player will make progress.
        if (WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission == unlockedLevels &&
            unlockedLevels < 29)
        {
            unlockedLevels++;
            // Daily missions raise the in-memory count but do not persist it, so the raise is lost
            // on the next Load.
            if (!WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
            {
                // Save player progress if the player didn't play a daily mission.
                SecurePlayerPrefs.SetInt("completedLevel", unlockedLevels);
            }
        }

        if (!WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
        {
            // Save level completion.
            PlayerPrefs.SetInt("Completed" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, 1);
            UnlockedDifficulty(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission, (DifficultyType)WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty);
        }

        // Increase room to ask for ratings
        PlayerPrefs.SetInt("AskToRate", PlayerPrefs.GetInt("AskToRate", 0) + 1);
    }

    /// <summary>
    /// Handles the OnspecialMissoncomplete event 
    /// </summary>
    private void EventManager_OnSpecialMissionComplete()
    {
        lastSpecialMissionCompleted = -1;
        if (PlayerPrefs.GetInt("CompletedSpecial" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, 0) == 0)
        {
            lastSpecialMissionCompleted = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission;
        }
        // lastSpecialMissionCompleted is -1 on a repeat clear, so the unlock count rises only on a
        // first clear of the newest unlocked special mission.
        if (WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission == unlockedSpecialMissions 
             && unlockedSpecialMissions <=lastSpecialMissionCompleted)
        {
            unlockedSpecialMissions++;
            if (!WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
            {
                SecurePlayerPrefs.SetInt("completedSpecialMission", unlockedSpecialMissions);
            }
        }
        if (!WelbeVel.Singleton<LoadInScenes>.Instance.isDailyMission)
        {
            // Save level completion.
            PlayerPrefs.SetInt("CompletedSpecial" + WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission + "Difficulty" + WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty, 1);
            // The special mission's own entry unlocks the next difficulty; the list is padded
            // with zeros so that the mission number is a valid index.
            int special = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission;
            for (var i = _specialDifficultyUnlocked.Count; i < special + 1; i++)
            {
                _specialDifficultyUnlocked.Add(0);
            }
            _specialDifficultyUnlocked[special] = Mathf.Max(_specialDifficultyUnlocked[special], WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty + 1);
            PlayerPrefs.SetString("SpecialDifficultyUnlocked", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(_specialDifficultyUnlocked));
        }

        // Increase room to ask for ratings
        PlayerPrefs.SetInt("AskToRate", PlayerPrefs.GetInt("AskToRate", 0) + 1);
    }

    /// <summary>
    /// Unlocks new level difficulty if current difficulty has been completed.
    /// </summary>
    /// <param name="level">The specific mission.</param>
    /// <param name="difficulty">The difficulty that has been complete.</param>
    public void UnlockedDifficulty(int level, DifficultyType difficulty)
    {
        // Difficulty unlocks only when the last mission of a campaign is cleared. The level
        // parameter is not used; the current mission decides instead.
        if (!IsLastLevelOfCampaign(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission, WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign))
            return;

        var missions = GetCampaignLevels(WelbeVel.Singleton<LoadInScenes>.Instance.CurrentCampaign);
        foreach (var mission in missions)
        {
            if (mission + 1 > _difficultyUnlocked.Count)
            {
                // Pads the list with zeros so that the mission number is a valid index. For
                // example, a count of 3 and mission 6 adds indices 3 to 6.
                for (var i = _difficultyUnlocked.Count; i < mission + 1; i++)
                {
                    _difficultyUnlocked.Add(0);
                }
            }

            if (mission < _difficultyUnlocked.Count)
            {
                // Stores the difficulty plus one, so clearing difficulty 0 unlocks level 1 for
                // every mission in the campaign; an easier clear keeps a higher unlock.
                _difficultyUnlocked[mission] = Mathf.Max(_difficultyUnlocked[mission], (int)difficulty + 1);
            }
            else
            {
                Debug.LogError("Something went horribly wrong with saving difficulty");
            }
        }
        PlayerPrefs.SetString("DifficultyUnlocked", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(_difficultyUnlocked));
    }

    /// <summary>
    /// True only right after the current (or special) mission was cleared for the first time at this difficulty.
    /// </summary>
    public bool DidJustComplete()
    {
        if (WelbeVel.Singleton<LoadInScenes>.Instance.isSpecialMission)
            return WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission == lastSpecialMissionCompleted;
        if (WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission == lastNewCompletedLevel)
            return true;

        return false;
    }

    /// <summary>
    /// Return if the level has been complete.
    /// </summary>
    /// <param name="level">The level that has been completed.</param>
    /// <param name="difficulty">The current difficulty level.</param>
    /// <returns>True if the level has been complete otherwise false.</returns>
    public static bool IsLevelCompleted(int level = -1, int difficulty = -1)
    {
        // While a special mission is active the level argument is ignored and the current special
        // mission is checked instead.
        if (WelbeVel.Singleton<LoadInScenes>.Instance.isSpecialMission)
        {
            return IsSpecialMissioncompleted(-1, difficulty);
        }
        // A negative argument means "use the current selection" for both level and difficulty.
        if (level < 0)
        {
            level = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentMission;
        }
        if (difficulty < 0)
        {
            difficulty = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        }
        return PlayerPrefs.GetInt("Completed" + level + "Difficulty" + difficulty, 0) == 1;
    }
    public static bool IsSpecialMissioncompleted(int level = -1, int difficulty = -1)
    {
        if (level < 0)
        {
            level = WelbeVel.Singleton<LoadInScenes>.Instance.CurrentSpecialMission;
        }
        if (difficulty < 0)
        {
            difficulty = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        }
        return PlayerPrefs.GetInt("CompletedSpecial" + level + "Difficulty" + difficulty, 0) == 1;
    }
    /// <summary>
    /// Determines whether [is last level of campaign] [the specified level].
    /// </summary>
    /// <param name="level">The level.</param>
    /// <returns>
    ///   <c>true</c> if [is last level of campaign] [the specified level]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsLastLevelOfCampaign(int level, int campaign)
    {
        // Campaigns are numbered 1 to 5, matching LoadInScenes.CurrentCampaign, which is set to
        // the enum value plus one.
        if ((campaign == 1 && level == 3) ||
            (campaign == 2 && level == 10) ||
            (campaign == 3 && level == 17) ||
            (campaign == 4 && level == 24) ||
            campaign == 5 && level == 29) // 25-29 is the last campaign.
            return true;

        return false;
    }

    /// <summary>
    /// Gets the campaign levels.
    /// </summary>
    /// <param name="campaign">The campaign.</param>
    /// <returns></returns>
    public static int[] GetCampaignLevels(int campaign)
    {
        // Mission ranges must stay in step with IsLastLevelOfCampaign and
        // LoadInScenes.GetCampaign. An unknown campaign gives an empty array, and the caller then
        // saves nothing new.
        switch (campaign)
        {
            case 1: // Bulge 1-3
                return new[] { 1, 2, 3 };
            case 2: // Baltics 4-10
                return new[] { 4, 5, 6, 7, 8, 9, 10 };
            case 3: // El alamein 11-17
                return new[] { 11, 12, 13, 14, 15, 16, 17 };
            case 4: // berlin 18-24
                return new[] { 18, 19, 20, 21, 22, 23, 24 };
            case 5: // tunisia 25 - 29
                return new[] { 25, 26, 27, 28, 29 };
            default:
                Debug.LogError("No campaign levels could be found");
                return new int[0];
        }
    }
}
