/*
 * Cycles a GameCamera through zoom levels on zoom input, either by moving the camera (distance and
 * height), by narrowing the field of view with a yaw clamp and pitch offset, or by both. Init puts
 * a level 0 at the front of each level list, so index 0 means unzoomed and inspector entries
 * become levels 1 and up. Each level change swaps the look sensitivities and, with useScope,
 * toggles the scope overlay. Mission end events return to level 0.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class CameraSetting
{
    public Vector3 PositionOffset;
    public Vector3 RotationOffset;
    public float Offset;
    public float DurationOffset;
    public Ease Ease;
}

public class CameraZoom : MonoBehaviour
{
    public enum ZoomType
    {
        MoveCamera,
        FieldOfView,
        Hybrid
    }
    public Targetting targetSystem;

    [Header ("FOV Zoom")]
    public List<float> FOVValue = new List<float>();
    public List<Vector2> YawValue = new List<Vector2>();
    [Header ("Camera Zoom")]
    public List<float> ZoomValue = new List<float>();
    public List<float> HeightValue = new List<float>();
    /// <summary>
    /// Added to or subtracted from the x component of CurrentMovementRotation when the FieldOfView
    /// zoomed state changes.
    /// </summary>
    private float rotationOffset = 12f;
    private float defaultRotation;
    private float defaultHeight;
    private GameCamera gameCamera;
    /// <summary>
    /// Level chosen by the parameterless Zoom.
    /// </summary>
    int zoomLv;
    // True while the pitch is lowered by the offset. The camera's starting pitch counts as
    // lowered, so Init's Zoom(0) raises it once, as before.
    bool rotationOffsetApplied = true;

    /// <summary>
    /// Camera speeds captured in Init and restored whenever level 0 is applied.
    /// </summary>
    float oldXSensitivity;
    float oldYSensitivity;
    public ZoomType zoomtype;

    [Header ("Zoom Sensitivity")]
    public float xSensitivity;
    public float ySensitivity;

    [Header ("Scope Display")]
    public bool useScope;
    public GameObject scope;
    public GameObject VisionBlock;

    bool init;
    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (init)
            return;

        // Camera.main must exist and carry a GameCamera on itself or a parent, or the reads below
        // throw.
        gameCamera = Camera.main.transform.GetComponentInParent<GameCamera>();
        if (gameCamera == null)
            gameCamera = Camera.main.transform.GetComponent<GameCamera>();

        defaultRotation = gameCamera.transform.localRotation.x;
        defaultHeight = gameCamera.transform.localPosition.x;
        DisableScope();

        oldYSensitivity = gameCamera.VerticalSpeed;
        oldXSensitivity = gameCamera.HoriontalSpeed;

        // Builds level 0: inspector ZoomValue {10, 20} becomes {0, 10, 20}, giving levels 0 to 2.
        ZoomValue.Insert(0, 0);
        HeightValue.Insert(0, 5);
        FOVValue.Insert(0, gameCamera.minimumFOV);
        YawValue.Insert(0, new Vector2(gameCamera.MinYawAngle, gameCamera.MaxYawAngle));

        // Zoom(int) does not call Init, so applying level 0 before init is set cannot recurse.
        Zoom(0);
        init = true;
    }

    void Reset()
    {
        Init();
    }

    public void ResetZoom()
    {
        Zoom(0);
    }
    /// <summary>
    /// Advances one level and wraps: with three entries maxLv is 2, so zoomLv goes 0, 1, 2, 0.
    /// </summary>
    public void Zoom()
    {
        Init();
        int maxLv = 0;

        if (zoomtype == ZoomType.MoveCamera)
            maxLv = ZoomValue.Count - 1;
        else
            maxLv = FOVValue.Count - 1;

        if (zoomLv < maxLv)
            zoomLv++;
        else
            zoomLv = 0;

        Zoom(zoomLv);
    }

    protected void Zoom(int _lv)
    {
        gameCamera.targetting.zoomType = zoomtype;

        switch (zoomtype)
        {
            case ZoomType.MoveCamera:
                ZoomCameraType(_lv);
                break;

            case ZoomType.FieldOfView:
                ZoomFoVType(_lv);

                // Level 0 adds the offset back and any other level subtracts it, only when the
                // zoomed state changes.
                if ((_lv != 0) != rotationOffsetApplied)
                {
                    var rotationoffsetVector = _lv == 0? 
                        new Vector3(rotationOffset, 0, 0): new Vector3 (-rotationOffset, 0, 0);

                    gameCamera.CurrentMovementRotation += rotationoffsetVector;
                    rotationOffsetApplied = _lv != 0;
                }

                break;

            case ZoomType.Hybrid:
                ZoomCameraType(_lv);
                ZoomFoVType(_lv);
                break;
        }

        // Any level other than 0 uses the inspector zoom sensitivities.
        if (_lv == 0)
        {
            gameCamera.VerticalSpeed = oldYSensitivity;
            gameCamera.HoriontalSpeed = oldXSensitivity;
        }
        else
        {
            gameCamera.VerticalSpeed = ySensitivity;
            gameCamera.HoriontalSpeed = xSensitivity;
        }

        // With useScope off the scope objects keep whatever state they had, hidden since Init.
        if (useScope && _lv == 0)
        {
            DisableScope();
        }
        else if (useScope)
        {
            EnableScope();
        }

    }

    private void ZoomCameraType(int _lv)
    {
        // Distance changes at once while height tweens from its current value over 0.3 s.
        gameCamera.ZoomDistance = ZoomValue[_lv];

        DOVirtual.Float(gameCamera.height, HeightValue[_lv], .3f, (a) =>
        {
            gameCamera.height = a;
        });
    }

    private void ZoomFoVType(int _lv)
    {
        // Field of view tweens over 0.3 s, but the yaw limits change at once.
        DOVirtual.Float(gameCamera.FieldOfView, FOVValue[_lv], .3f, (a)=>
        {
            gameCamera.FieldOfView = a;
        });

        gameCamera.MinYawAngle = YawValue[_lv].x;
        gameCamera.MaxYawAngle = YawValue[_lv].y;
    }

    void EnableScope()
    {
        if (scope != null)
        {
            scope.SetActive(true);
        }

        if (VisionBlock != null)
        {
            VisionBlock.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the scope and the VisionBlock shown by EnableScope.
    /// </summary>
    void DisableScope()
    {
        if (scope != null)
        {
            scope.SetActive(false);
        }

        if (VisionBlock != null)
        {
            VisionBlock.SetActive(false);
        }
    }

    /// <summary>
    /// Zoom input advances a level; each mission end or skip event returns to level 0.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnZoomInput += Zoom;
        MissionEvents.OnMissionComplete += ResetZoom;
        MissionEvents.OnMissionFail += ResetZoom;
        MissionEvents.OnExternalFailMission += ResetZoom;
        MissionEvents.OnExternalCompleteMission += ResetZoom;
        MissionEvents.OnSkipMission += ResetZoom;
    }
    void OnDisable()
    {
        EventManager.OnZoomInput -= Zoom;
        MissionEvents.OnMissionComplete -= ResetZoom;
        MissionEvents.OnMissionFail -= ResetZoom;
        MissionEvents.OnExternalFailMission -= ResetZoom;
        MissionEvents.OnExternalCompleteMission -= ResetZoom;
        MissionEvents.OnSkipMission -= ResetZoom;

    }
}
