/*
 * Toggles scene objects around endless-mode wave results. While enabled it listens for wave
 * cleared and wave failed, which switch their object lists on, and for the matching
 * animation-finished events, which switch lists off. The two public methods raise those
 * animation-finished events through the event manager, which reaches this handler and every other
 * subscriber.
 */
using UnityEngine;

public class EndlessEventsHandler : MonoBehaviour 
{
    public GameObject[] EnableOnWaveEnd;
    public GameObject[] EnableOnWaveFailed;
    public GameObject[] DisableOnWaveClearAnimationFinished;
    public GameObject[] DisableOnWaveFailedAnimationFinished;

    void OnEnable()
    {
        EventManager.OnWaveClear += EventManager_OnWaveEnd;
        EventManager.OnWaveFailed += EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
    }

    void OnDisable()
    {
        EventManager.OnWaveClear -= EventManager_OnWaveEnd;
        EventManager.OnWaveFailed -= EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
    }

    public void WaveClearedAnimationFinished()
    {
        EventManager.WaveClearAnimationFinished();
    }

    public void WaveFailedAnimationFinished()
    {
           EventManager.WaveFailAnimationFinished();
    }

    void EventManager_OnWaveFailAnimationFinished()
    {
        DisableCollection(DisableOnWaveFailedAnimationFinished);
    }

    void EventManager_OnWaveClearAnimationFinished()
    {
        DisableCollection(DisableOnWaveClearAnimationFinished);
    }

    /// <summary>
    /// The wave number passed by the event is not used; only the outcome matters.
    /// </summary>
    void EventManager_OnWaveFailed(int item)
    {
        EnableCollection(EnableOnWaveFailed);
    }

    void EventManager_OnWaveEnd(int item)
    {
        EnableCollection(EnableOnWaveEnd);
    }

    void EnableCollection(GameObject[] collection)
    {
        // Every entry must be assigned, since each is activated without a null check.
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(true);
        }
    }

    void DisableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(false);
        }
    }
}
