/*
 * Pulls the game camera back when a mission or special mission completes, or a mission fails.
 */
using UnityEngine;

using DG.Tweening;

public class MissionFinishedCamFx : MonoBehaviour {

    #region Mono

    void OnEnable()
    {
        MissionEvents.OnMissionComplete += PlayDeathCameraFx;
        MissionEvents.OnSpecialMissionComplete += PlayDeathCameraFx;
        MissionEvents.OnMissionFail += PlayDeathCameraFx;
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= PlayDeathCameraFx;
        MissionEvents.OnSpecialMissionComplete -= PlayDeathCameraFx;
        MissionEvents.OnMissionFail -= PlayDeathCameraFx;
    }

    #endregion

    #region Protected

    protected void PlayDeathCameraFx()
    {
        var gameCamera = Camera.main.GetComponentInParent<GameCamera>();

        // Each value tweens from its current setting over 10 seconds, ending at distance 25 and
        // height 15; with no GameCamera above the main camera, nothing changes.
        if (gameCamera != null)
        {
            DOVirtual.Float(gameCamera.distance, 25f, 10f, (a) => { gameCamera.distance = a; });
            DOVirtual.Float(gameCamera.height, 15f, 10f, (a) => { gameCamera.height = a; });
        }
    }

    #endregion
}
