/*
 * Sends analytics events through AnalyticsManager for mission deaths, victories, plays and aborts,
 * power-up uses, screens and loaded scenes. Mission events read the LoadInScenes singleton and
 * send nothing when it is absent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.Analytics;

public class AnalyticsFacilitator : MonoBehaviour
{
    /// <summary>
    /// Scene names left out of the loaded-scene report.
    /// </summary>
    private static readonly string[] ignoreScenes =
    {
        "StartUpScene", "GUI","Essentials","VictoryAnimation"
    };
    public void SendCurrentShipUsage()
    {
    }
    public void SendDeathEvent()
    {
        if (Singleton<LoadInScenes>.Instance != null)
        {
            string difficultyText = string.Empty;
            if (Singleton<LoadInScenes>.Instance.Difficulty > 0)
            {
                // Appended only for a positive difficulty: mission 3 at difficulty 2 sends
                // "Mission 3 At Difficulty: 2", and at difficulty 0 just "Mission 3".
                difficultyText = " At Difficulty: " + Singleton<LoadInScenes>.Instance.Difficulty;
            }

            AnalyticsManager.CreateEvent("Death at mission", "Mission " + Singleton<LoadInScenes>.Instance.CurrentMission + difficultyText);
        }
    }
    public void SendVictoryEvent()
    {
        if (Singleton<LoadInScenes>.Instance != null)
        {
            string difficultyText = string.Empty;
            if (Singleton<LoadInScenes>.Instance.Difficulty > 0)
            {
                difficultyText = " At Difficulty: " + Singleton<LoadInScenes>.Instance.Difficulty;
            }

            AnalyticsManager.CreateEvent("Victory at mission", "Mission " + Singleton<LoadInScenes>.Instance.CurrentMission + difficultyText);
        }
    }

    public void SendMissionPlayEvent()
    {
        if (Singleton<LoadInScenes>.Instance != null)
        {
            // Play and abort events never carry the difficulty.
            AnalyticsManager.CreateEvent("Played Mission", "Mission " + Singleton<LoadInScenes>.Instance.CurrentMission);
        }

    }

    public void SendAbortEvent()
    {
        if (Singleton<LoadInScenes>.Instance != null)
        {
            AnalyticsManager.CreateEvent("Aborted at mission", "Mission " + Singleton<LoadInScenes>.Instance.CurrentMission);
        }
    }

    /// <summary>
    /// The three power-up senders share the Powerups event and differ only in their label.
    /// </summary>
    public void SendTorpedoEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Torpedo Missile");
    }

    public void SendHealthPacksEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Health Packs");
    }

    public void SendAirRaidEvent()
    {
        AnalyticsManager.CreateEvent("Powerups", "Air raid");
    }

    /// <summary>
    /// Forwards the screen name unchanged.
    /// </summary>
    public void CreateScreen(string name)
    {
        AnalyticsManager.CreateScreen(name);
    }

    public void OnPowerUpEvent(SpecialType t)
    {
        // Only torpedo, airstrike and repair map to events; other special types send nothing.
        switch (t)
        {
            case SpecialType.Torpedo:
                SendTorpedoEvent();
                break;
            case SpecialType.Airstrike:
                SendAirRaidEvent();
                break;
            case SpecialType.Repair:
                SendHealthPacksEvent();
                break;
        }
    }

    public void SendCurrentScenes()
    {
        // Each loaded scene not on the ignore list sends its own event, so two mission scenes
        // loaded together produce two events.
        for (int i = 0; SceneManager.sceneCount > i; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.isLoaded && !ignoreScenes.Contains(scene.name))
            {
                AnalyticsManager.CreateEvent("Campaign/Mission Played", scene.name);
            }
        }
    }
}
