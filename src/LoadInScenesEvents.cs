using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// The relay a menu button calls for the selection; each choice also goes out through
/// EventManager's Set* events.
/// </summary>
public class LoadInScenesEvents : MonoBehaviour
{
    public delegate void GenericDelegate<T>(T item);

    public static event GenericDelegate<int> SetCampaign;

    public static event GenericDelegate<int> SetMission;

    public static event GenericDelegate<SharedInt> SetDifficulty;

    public delegate void Event();

    public static event Event loadNextMission;

    public static event Event restartMission;

    /// <summary>
    /// Runs the Campain event
    /// </summary>
    /// <param name="value"></param>
    public void Campain(int value)
    {
        EventManager.SetCampain(value);
        if (SetCampaign != null)
        {
            SetCampaign(value);
        }
    }

    /// <summary>
    /// Run the mission event
    /// </summary>
    /// <param name="value"></param>
    public void Mission(int value)
    {
        EventManager.SetMission(value);
        if (SetMission != null)
        {
            SetMission(value);
        }
    }

    /// <summary>
    /// Runs the difficulty event
    /// </summary>
    /// <param name="value"></param>
    public void Difficulty(int value)
    {
        EventManager.SetDifficulty(value);
        if (SetDifficulty != null)
        {
            // The int converts to a Behavior Designer SharedInt through the implicit conversion
            // that library provides.
            SetDifficulty(value);
        }
    }

    /// <summary>
    /// Runs the special mission event
    /// </summary>
    /// <param name="value"></param>
    public void SpecialMission(int value)
    {
        EventManager.SetSpecialMission(value);
    }

    public static void NextMission()
    {
        if (loadNextMission != null)
        {
            loadNextMission();
        }
    }

    public static void RestartLevel()
    {
        if (restartMission != null)
        {
            restartMission();
        }
    }
}
