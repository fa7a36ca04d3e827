/*
 * Runs a page-by-page shooting tutorial that starts only if a scene named "Mission2" is loaded.
 * Start then hides several HUD elements, sets three special-power counts to one, shows the first
 * page and sets check, which gates every step. Steps advance as they are called in order:
 * NormalShot, a timed radar page, a timed enemy page, SpecialShot, RepairTank and a timed
 * completion page. Each step hides the current page and shows the next. A timed step is armed by a
 * flag, after which Update counts its five-second timer down and re-calls the step until it fires.
 * The last step completes the mission through MissionEvents, while SkipMission hides the pages and
 * clears check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewShootingTutorial : MonoBehaviour
{
    public GameObject[] Pages;
    public GameObject SkipTutorial;

    /// <summary>
    /// Armed flags; Update counts down only the timers of armed steps.
    /// </summary>
    bool radarCheck;
    bool enemyCheck;
    bool completeCheck;

    /// <summary>
    /// Seconds each timed page stays up; the timers are never reset, so each timed step can fire
    /// only once.
    /// </summary>
    float radarTimer = 5;
    float enemyTimer = 5;
    float completeTimer = 5;

    /// <summary>
    /// One-shot guards, so repeated presses do not replay a step.
    /// </summary>
    bool firstShot = true;
    bool firstSpecial = true;
    bool firstRepair = true;

    /// <summary>
    /// Master gate for every step, set only when Start finds Mission2 and cleared by SkipMission.
    /// </summary>
    bool check;

    Mission mission;

    /// <summary>
    /// Pages must hold at least six entries, or this throws IndexOutOfRangeException.
    /// </summary>
    private void Awake()
    {
        Pages[0].SetActive(false);
        Pages[1].SetActive(false);
        Pages[2].SetActive(false);
        Pages[3].SetActive(false);
        Pages[4].SetActive(false);
        Pages[5].SetActive(false);
    }

    public void DisableMenu()
    {
        Pages[0].SetActive(false);
        Pages[1].SetActive(false);
        Pages[2].SetActive(false);
        Pages[3].SetActive(false);
        Pages[4].SetActive(false);
        Pages[5].SetActive(false);
    }

    public void SkipMission()
    {
        DisableMenu();
        check = false;
        MissionEvents.SkipMission();
    }

    void Start()
    {
        check = false;
        if (SceneManager.sceneCount <= 0)
        {
            return;
        }

        // Every loaded scene is checked by name, and the setup below runs when "Mission2" is among
        // them.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {

            Scene scene = SceneManager.GetSceneAt(i);
            Debug.Log("Scene is " + scene.name);
            if (scene.name == "Mission2")
            {
                GUIInputController.Instance.TurnOffByName("MissionObjectives");
                GUIInputController.Instance.TurnOffByName("Status");
                GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
                GUIInputController.Instance.TurnOffByName("NewControls/Pauze");
                GUIInputController.Instance.TurnOffByName("NewControls/Targetting/MissionTimeBG");

                ResetCount();

                SkipTutorial.SetActive(true);
                Pages[0].SetActive(true);
                check = true;
                
            }
        }
    }

    void Update()
    {
        if (check)
        {
            // Within a frame the checks run radar, enemy, complete; when the radar step fires it
            // arms the enemy step, which then begins its countdown in the same frame.
            if (radarCheck)
            {
                radarTimer -= Time.deltaTime;
                FollowRadar();
            }
            if (enemyCheck)
            {
                enemyTimer -= Time.deltaTime;
                DestroyEnemy();
            }
            if (completeCheck)
            {
                completeTimer -= Time.deltaTime;
                LevelCompleted();
            }
        }
    }

    /// <summary>
    /// The first shot turns the fire control back on, swaps page 0 for page 1 and arms the radar
    /// countdown.
    /// </summary>
    public void NormalShot()
    {
        if (check)
        {
            if (firstShot)
            {
                GUIInputController.Instance.TurnOnByName("NewControls/Fire");
                Pages[0].SetActive(false);
                Pages[1].SetActive(true);
                FollowRadar();
                firstShot = false;
            }
        }
    }

    public void FollowRadar()
    {
        if (check)
        {
            radarCheck = true;
            // Example: page 1 stays up about five seconds after the first shot before page 2
            // replaces it.
            if (radarTimer <= 0)
            {
                Pages[1].SetActive(false);
                Pages[2].SetActive(true);
                DestroyEnemy();
                radarCheck = false;
            }
        }
    }

    public void DestroyEnemy()
    {
        if (check)
        {
            enemyCheck = true;
            if (enemyTimer <= 0)
            {
                // Fire is hidden and the power-ups are shown with repair hidden, leaving the
                // special attack as the next step.
                GUIInputController.Instance.TurnOffByName("NewControls/Fire");
                GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups");
                GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups/Repair");

                Pages[2].SetActive(false);
                Pages[3].SetActive(true);
                enemyCheck = false;
            }
        }
    }

    public void SpecialShot()
    {
        if (check)
        {
            if (firstSpecial)
            {
                // The first special shot restores fire, status and repair, then swaps page 3 for
                // page 4.
                GUIInputController.Instance.TurnOnByName("NewControls/Fire");
                GUIInputController.Instance.TurnOnByName("Status");
                GUIInputController.Instance.TurnOnByName("NewControls/Power-Ups/Repair");
                Pages[3].SetActive(false);
                Pages[4].SetActive(true);
                firstSpecial = false;
            }
        }
    }

    public void RepairTank()
    {
        if (check)
        {
            if (firstRepair)
            {
                // The first repair swaps page 4 for page 5 and arms the completion countdown.
                Pages[4].SetActive(false);
                Pages[5].SetActive(true);
                LevelCompleted();
                firstRepair = false;
            }
        }
    }

    public void LevelCompleted()
    {
        if (check)
        {
            completeCheck = true;
            if (completeTimer <= 0)
            {
                Pages[5].SetActive(false);
                // After five seconds on page 5, the mission is completed through MissionEvents.
                MissionEvents.ExternalCompleteMission();
                completeCheck = false;
            }
        }
    }

    void ResetCount()
    {
        // Gives the account exactly one each of the three specials the tutorial steps use.
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = 1;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Repair] = 1;
        WelbeVel.Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = 1;
    }

}
