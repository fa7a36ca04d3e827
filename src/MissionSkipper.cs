/*
 * A component whose public SkipMission method forwards straight to MissionEvents.SkipMission.
 */
using UnityEngine;

public class MissionSkipper : MonoBehaviour
{
    public void SkipMission()
    {
        MissionEvents.SkipMission();
    }
}
