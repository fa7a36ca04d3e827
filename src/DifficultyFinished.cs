/*
 * Shows the end-of-run screens when a difficulty is completed and offers the follow-up actions the
 * buttons call. While enabled it listens for the completion event and picks one screen: special
 * missions first, then daily missions, then the normal game-completed screen with a note that
 * depends on whether the top difficulty was reached. The button handlers return to the menu, open
 * the mission list, or move up one difficulty and load the next mission.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class DifficultyFinished : MonoBehaviour 
{
    public GameObject GameCompletedScreen;
    public GameObject SpecialCompletedScreen;
    public GameObject DailyCompleteScreen;
    public GameObject HigherDifficultyAvailable;
    public GameObject CompletedHighestDifficulty;

    public UnityEngine.UI.Text victoryText;

    SharedInt difficulty;

    public void Start()
    {
    }

    public void OnEnable()
    {
        EventManager.OnDifficultyCompleted += EventManager_OnDifficultyCompleted;
    }

    public void OnDisable()
    {
        EventManager.OnDifficultyCompleted -= EventManager_OnDifficultyCompleted;
    }

    public void LoadMainMenu()
    {
        EventManager.LoadMenu();
    }

    public void LoadNewDifficulty()
    {
        // Capped at 2, matching the top-difficulty check below, so finishing the top difficulty
        // replays it.
        EventManager.SetDifficulty(Mathf.Min(LoadInScenes.Instance.Difficulty + 1, 2));
        EventManager.SetMission(3);
        EventManager.LoadNextMission();
    }

    public void LoadMissions()
    {
		LoadInScenes.Instance.ShowMissionScreen = true;
        EventManager.LoadMenu();
    }

    void EventManager_OnDifficultyCompleted()
    {
        if (LoadInScenes.Instance.isSpecialMission)
        {
            SpecialCompletedScreen.SetActive(true);
        }
        else if (LoadInScenes.Instance.isDailyMission)
        {
            DailyCompleteScreen.SetActive(true);
        }
        else
        {
            GameCompletedScreen.SetActive(true);

            if (LoadInScenes.Instance.Difficulty >= 2)
            {
                CompletedHighestDifficulty.SetActive(true);
            }
            else
            {
                HigherDifficultyAvailable.SetActive(true);
            }
        }
    }
}
