/*
 * Button handler that announces a mission abort, then loads the menu.
 */
using UnityEngine;

public class AbortMission : MonoBehaviour
{

    public void OnAbortButton()
    {
        MissionEvents.AbortMission();
        EventManager.LoadMenu();
    }
}
