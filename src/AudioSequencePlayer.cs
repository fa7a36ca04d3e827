/*
 * Plays the clips in PlayList one after another on this object's AudioSource. With PlayOnAwake
 * set, playback restarts from the first entry when LoadInScenes raises its done event. Each
 * non-looping entry starts a coroutine that waits and then plays the next index, while a looping
 * entry stays on its clip. Mission failure or completion fades the volume to zero over half a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AudioSequencePlayer : MonoBehaviour
{
	public bool PlayOnAwake = true;
	
	[HideInInspector]
	public List<AudioData> PlayList;
	
	AudioSource source;
	
	int PlayIndex = 0;
	
    void Awake()
    {
		source = GetComponent<AudioSource>();
		
		if(PlayOnAwake)
		{
			LoadInScenes.OnDoneHandler += OnStart;
		}

		MissionEvents.OnMissionFail += FadeOut;
		MissionEvents.OnMissionComplete += FadeOut;
    }

    void FadeOut()
    {
        source.DOFade(0f, 0.5f);
    }

	void OnStart()
	{		
		Stop();
		Play();
	}
	
	public void Stop()
	{
		PlayIndex = 0;
		
		source.Stop();
	}
	
	void Play()
	{
		AudioData _data = PlayList[PlayIndex];

		source.clip = _data.Clip;
		
		StopCoroutine(CheckTime());
		// A negative EndFrame waits for the whole clip length; any other value is the wait in
		// seconds, e.g. 3 moves on after three seconds.
		if(!_data.Loop && _data.EndFrame < 0)
		{
			StartCoroutine(CheckTime());
		}
		else if(!_data.Loop)
		{
			StartCoroutine(CheckTime(_data.EndFrame));			
		}
		else
		{
			source.loop = true;
		}

		source.Play();
		// Volume goes back to 1 because FadeOut may have left it at 0.
		source.volume = 1f;
	}	
	
    private IEnumerator CheckTime()
    {
        // This runs at once inside StartCoroutine, so looping is already off when Play calls
        // source.Play.
        source.loop = false;
        yield return new WaitForSeconds(source.clip.length);

        Next();
    }

    private IEnumerator CheckTime(float l)
    {
        source.loop = false;
        yield return new WaitForSeconds(l);

        Next();
    }


	void Next()
	{
		PlayIndex++;

		Play();
	}
	
	/// <summary>
	/// These are static events, so handlers must be removed when destroyed to match the subscriptions
	/// made in Awake.
	/// </summary>
	void OnDestroy()
	{
		MissionEvents.OnMissionFail -= FadeOut;
		MissionEvents.OnMissionComplete -= FadeOut;

        if (PlayOnAwake)
		{
			LoadInScenes.OnDoneHandler -= OnStart;
		}
	}
}
