using UnityEngine;
using WelbeVel;

/// <summary>
/// Used to trigger things on Mission Finish events.
/// </summary>
public class MissionFinishEvents : MonoBehaviour
{		
    [Header("Will disable Skip")]
    public GameObject[] enableOnMissionComplete;				// Called to enable attached gameobjects on Mission win.
    public GameObject[] enableOnSpecialMissioncomplete;				// Called to enable attached gameobjects on special Mission win.
    public GameObject[] disableOnMissionComplete;			// Called to disable attached gameobjects on Mission win.
    public GameObject[] disableOnspecialMissionComplete;			// Called to disable attached gameobjects on special Mission win.
    public GameObject[] enableOnMissionFail;				// Called to enable attached gameobjects on Mission fail.
    public GameObject[] disableOnMissionFail;				// Called to disable attached gameobjects on Mission fail.
    public GameObject[] enableAfterMissionCompleteAnimation;// Called to enable attached gameobjects on end of Mission Complete animations.
    public GameObject[] disableAfterMissionCompleteAnimation;// Called to disable attached gameobjects on end of Mission Complete animations.
    public GameObject[] enableAfterMissionFailAnimation;	// Called to enable attached gameobjects on end of Mission Fail animations.
    public GameObject[] disableAfterMissionFailAnimation;	// Called to disable attached gameobjects on end of Mission Fail animations.

    protected Mission.MissionData _missionData;
    protected SpecialMission.MissionData _specialMissionData;
    private void OnEnable()
    {
        // Subscribes to mission win, special win and fail. Every handler added here must be
        // removed in OnDisable, or a disabled or destroyed object stays subscribed to the static
        // events.
        MissionEvents.OnMissionComplete += MissionEvents_OnMissionComplete;
        MissionEvents.OnSpecialMissionComplete += MissionEvents_OnSpecialMissionComplete;
        MissionEvents.OnMissionFail += MissionEvents_OnMissionFail;

        // The skip handler rides on both win and fail, so the skip menu closes whichever way the
        // mission ends.
        MissionEvents.OnMissionComplete += MissionEvents_OnSkippedMission;
        MissionEvents.OnMissionFail += MissionEvents_OnSkippedMission;

        EventManager.OnMissionComplete += EventManager_OnMissionComplete;
        EventManager.OnMissionFail += EventManager_OnMissionFail;

        // Win-only objects start hidden each time this component is enabled, so they show only
        // after a win is raised.
        for (int i = 0; i < enableOnMissionComplete.Length; i++)
        {
            enableOnMissionComplete[i].SetActive(false);
        }

        // Mission data arrives by event. Whichever of the two was registered decides which finish
        // screen is used later.
        MissionEvents.OnRegisterMissionData += GetMissionData;
        MissionEvents.OnRegisterSpecialMissionData += GetSpecialMissionData;
    }

    private void OnDisable()
    {
        MissionEvents.OnMissionComplete -= MissionEvents_OnMissionComplete;
        MissionEvents.OnSpecialMissionComplete -= MissionEvents_OnSpecialMissionComplete;
        MissionEvents.OnMissionFail -= MissionEvents_OnMissionFail;

        EventManager.OnMissionComplete -= EventManager_OnMissionComplete;

        MissionEvents.OnMissionComplete -= MissionEvents_OnSkippedMission;
        MissionEvents.OnMissionFail -= MissionEvents_OnSkippedMission;

        EventManager.OnMissionFail -= EventManager_OnMissionFail;

        MissionEvents.OnRegisterMissionData -= GetMissionData;
        MissionEvents.OnRegisterSpecialMissionData -= GetSpecialMissionData;
    }

    private void GetMissionData(Mission.MissionData MissionData)
    {
        _missionData = MissionData;
    }

    private void GetSpecialMissionData(SpecialMission.MissionData missionData)
    {
        _specialMissionData = missionData;
    }

    /// <summary>
    /// called by Animation Event at end of mission complete animation
    /// </summary>
    public void MissionCompleteAnimationFinished()
    {
        // The finish screen is filled by this component's own EventManager.OnMissionComplete handler.
        EventManager.MissionComplete();
        EventManager.ShowWinScreen();
    }

    /// <summary>
    /// called by Animation Event at end of mission fail animation
    /// </summary>
    public void MissionFailAnimationFinished()
    {
        // As on completion, the fail screen is filled by this component's own handler.
        EventManager.MissionFail();
        EventManager.ShowFailScreen();
    }

    /// <summary>
    /// Called on Mission Complete
    /// </summary>
    private void MissionEvents_OnMissionComplete()
    {
        for (int i = 0; i < enableOnMissionComplete.Length; i++)
        {
            enableOnMissionComplete[i].SetActive(true);
        }
        for (int i = 0; i < disableOnMissionComplete.Length; i++)
        {
            disableOnMissionComplete[i].SetActive(false);
        }
    }
    private void MissionEvents_OnSpecialMissionComplete()
    {
        for (int i = 0; i < enableOnSpecialMissioncomplete.Length; i++)
        {
            enableOnSpecialMissioncomplete[i].SetActive(true);
        }
        for (int i = 0; i < disableOnspecialMissionComplete.Length; i++)
        {
            disableOnspecialMissionComplete[i].SetActive(false);
        }
    }
    /// <summary>
    /// Called on Mission Fail
    /// </summary>
    private void MissionEvents_OnMissionFail()
    {
        for (int i = 0; i < enableOnMissionFail.Length; i++)
        {
            enableOnMissionFail[i].SetActive(true);
        }
        for (int i = 0; i < disableOnMissionFail.Length; i++)
        {
            disableOnMissionFail[i].SetActive(false);
        }
    }

    /// <summary>
    /// Called on Mission Fail
    /// </summary>
    private void EventManager_OnMissionFail()
    {
        for (int i = 0; i < enableAfterMissionFailAnimation.Length; i++)
        {
            enableAfterMissionFailAnimation[i].SetActive(true);
            // Only objects carrying a MissionFinishUI get data. Regular mission data takes
            // priority, and special mission data is used only when no regular data was registered.
            MissionFinishUI finishUI = enableAfterMissionFailAnimation[i].GetComponent<MissionFinishUI>();
			if (finishUI != null)
			{
				// If neither kind of data was registered, the special screen is given null.
				if (_missionData != null)
                    finishUI.ShowMissionFinishScreen(_missionData);
				else
                    finishUI.ShowSpecialMissionFinishScreen(_specialMissionData);
			}

        }
        for (int i = 0; i < disableAfterMissionFailAnimation.Length; i++)
        {
            disableAfterMissionFailAnimation[i].SetActive(false);
        }
    }

    /// <summary>
    /// Called on Mission Complete
    /// </summary>
    private void EventManager_OnMissionComplete()
    {
        for (int i = 0; i < enableAfterMissionCompleteAnimation.Length; i++)
        {

			// The screen is filled before its object is activated. On the fail path the object is
			// activated first.
			MissionFinishUI finishUI = enableAfterMissionCompleteAnimation[i].GetComponent<MissionFinishUI>();
			if (finishUI != null)
			{
				if (_missionData != null)
                    finishUI.ShowMissionFinishScreen(_missionData);
				else
                    finishUI.ShowSpecialMissionFinishScreen(_specialMissionData);
			}

            enableAfterMissionCompleteAnimation[i].SetActive(true);
        }
        for (int i = 0; i < disableAfterMissionCompleteAnimation.Length; i++)
        {
            disableAfterMissionCompleteAnimation[i].SetActive(false);
        }
    }


    /// <summary>
    /// Called on Mission Complete or Fail after Skip
    /// </summary>
    private void MissionEvents_OnSkippedMission()
    {
        // FindGameObjectWithTag returns null when no active object carries the tag. It is the
        // tagged object's parent that gets hidden, so that parent must exist.
        GameObject SkipMenu = GameObject.FindGameObjectWithTag("SkipMenu");
        
         if (SkipMenu != null)
        {
            SkipMenu.transform.parent.gameObject.SetActive(false);
        }
    }
}
