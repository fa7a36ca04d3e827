/*
 * Drives a steering tutorial as a page sequence. It hides most HUD controls, waits for the player
 * to sail forward, then shows a control-specific page and waits for steering input before
 * revealing the radar and target. Update measures forward travel and times how long steering input
 * is held, while Rotation and ShowRadar move between pages. OnComplete advances once more and
 * hides the tutorial when a mission ends. Event handlers added along the way are removed in
 * ShowRadar, OnComplete and OnDisable.
 */
using UnityEngine;
using DG.Tweening;
using WelbeVel;

public class SteeringTutorial : UIPageSequence
{
    Player player;
	TouchPanel tp;

    float DistanceChecker = 0f;
	public GameObject Target;
    bool IsMovingScreen = false;
    float ScreenTimer = 0f;
	bool rotationDone = false;

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

		rotationDone = false;

		if(GUIInputController.Instance != null)
		{
			GUIInputController.Instance.TurnOffByName("Radar");
			GUIInputController.Instance.TurnOffByName("MissionObjectives");
			GUIInputController.Instance.TurnOffByName("Status");
			GUIInputController.Instance.TurnOffByName("Targetting");

			GUIInputController.Instance.TurnOffByName("NewControls/Fire");
			GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
			GUIInputController.Instance.TurnOffByName("NewControls/Pauze");

			// The touch panel is looked up only when it exists under the controller, leaving tp
			// null otherwise.
			if(GUIInputController.Instance.transform.Find("NewControls/TouchScreen") != null)
				tp = GUIInputController.Instance.transform.Find("NewControls/TouchScreen").GetComponent<TouchPanel>();
		}
		Target.SetActive(false);
	}

    void Update()
    {
        if (player != null)
        {
            // Only forward motion along world z counts, and accumulation stops once 300 units are
            // reached.
            if(player.Rigidbody.velocity.z > 0  && DistanceChecker < 300)
            {
                DistanceChecker += player.Rigidbody.velocity.z * Time.deltaTime;
                // Rotation keeps firing until ShowRadar sets rotationDone; it subscribes only once.
                if (!rotationDone && DistanceChecker > 50)
                {
                    Rotation();
                }
            }
        }

        if (IsMovingScreen)
        {
            ScreenTimer += Time.deltaTime;
            // ScreenTimer is never reset, so the 3 seconds add up across separate steering bursts,
            // for example 2 seconds followed by 1.5 seconds.
            if(ScreenTimer > 3f)
            {
                ShowRadar();
                IsMovingScreen = false;
            }
        }

    }

    void Rotation()
    {
        // Removing before adding keeps exactly one subscription even though Update calls this
        // every frame.
        EventManager.OnYAccelerationChanged -= OnTilt;
		EventManager.OnXAccelerationChanged -= OnTilt;
        EventManager.OnYAccelerationChanged += OnTilt;
		EventManager.OnXAccelerationChanged += OnTilt;

        ControlType ct = Singleton<Account>.Instance.RotateControls;
        switch(ct)
        {
            case ControlType.Tilt:
                // Tilt controls jump to page 2 and touch controls to page 1; other control types
                // stay on the current page.
                SkipTo(2);
            break;
            case ControlType.Touch:
                SkipTo(1);
            break;
        }
    }

    void OnTilt(float v)
    {
        // Any nonzero input on either axis marks the player as steering, and a zero value clears
        // it.
        IsMovingScreen = Mathf.Abs(v) > 0;
    }

    void ShowRadar()
    {
		Target.SetActive(true);
		EventManager.OnYAccelerationChanged -= OnTilt;
		EventManager.OnXAccelerationChanged -= OnTilt;
        ControlType ct = Singleton<Account>.Instance.RotateControls;

        switch (ct)
        {
            case ControlType.Tilt:
                Next();
                // Setting rotationDone stops Update from calling Rotation again; a control type
                // not listed here leaves it false.
                rotationDone = true;
                break;
            case ControlType.Touch:
                SkipTo(3);
                rotationDone = true;
                break;
        }


        if(GUIInputController.Instance != null)
            GUIInputController.Instance.TurnOnByName("Radar");

        // Either a normal or a special mission completion ends the tutorial.
        MissionEvents.OnMissionComplete += OnComplete;
		MissionEvents.OnSpecialMissionComplete += OnComplete;
	}

	void OnComplete()
	{
		Next();
		MissionEvents.OnMissionComplete -= OnComplete;
		MissionEvents.OnSpecialMissionComplete -= OnComplete;

		// Deactivation triggers OnDisable, which removes the remaining input handlers.
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		MissionEvents.OnMissionComplete -= OnComplete;
		MissionEvents.OnSpecialMissionComplete -= OnComplete;
		EventManager.OnYAccelerationChanged -= OnTilt;
		EventManager.OnXAccelerationChanged -= OnTilt;
	}
}
