/*
 * Keeps screen-space markers for world objectives. Each ObjectiveIcon registers its UI image here,
 * and every LateUpdate the list is sorted so the nearest marker draws on top, then each marker is
 * placed. Targets in front of the camera are projected to the viewport and kept inside a pixel
 * margin, with an edge arrow only when the projection left the screen. Targets behind the camera
 * are mirrored to the front and pinned to the screen edge along their direction from the centre. A
 * label on the side facing the screen centre shows the scaled camera distance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hud
{
    public class HudObjective : MonoBehaviour
    {

        /// <summary>
        /// Margin in reference units, converted to pixels each frame by the canvas scaler's x
        /// scale. The x value applies to the left and right edges, and y to the top and bottom.
        /// </summary>
        public Vector2 Offset;
        /// <summary>
        /// Multiplies the world distance before it is shown and before ObjectiveIcon compares it
        /// with HideIconDistance; e.g. 0.5 turns 40 world units into 20.
        /// </summary>
        public float UnitScale = 1;
        /// <summary>
        /// Suffix written after the rounded distance, giving text such as "13 M".
        /// </summary>
        public string UnitType = "M";

        /// <summary>
        /// Used only by ClampWorldToViewportScreen for projection; the in-front test, sorting and
        /// distances use Camera.main instead.
        /// </summary>
        public Camera Camera;

        /// <summary>
        /// Registered markers, reordered every LateUpdate from farthest to nearest.
        /// </summary>
        protected List<ObjectiveIcon> _objectiveIcons = new List<ObjectiveIcon>();

        protected static HudObjective _instance;

        /// <summary>
        /// Found on this object or a parent. Its transform scale converts Offset and ScreenOffset
        /// to pixels, so SetObjective needs one to exist.
        /// </summary>
        protected CanvasScaler _canvasScaler;

        /// <summary>
        /// Lazily finds the first HudObjective in the scene and caches it. It returns null when
        /// none exists, which is why ObjectiveIcon checks it in OnEnable and OnDisable.
        /// </summary>
        public static HudObjective Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<HudObjective>();
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance != null)
                _instance = this;

            // Without an assigned camera, the main camera is taken once here; later changes to
            // Camera.main do not update this field.
            if (Camera == null)
                Camera = Camera.main;

            _canvasScaler = GetComponentInParent<CanvasScaler>();
        }

        /// <summary>
        /// Runs after every Update so targets have already moved this frame. Nothing is placed
        /// while no camera is tagged MainCamera.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (Camera.main == null)
                return;

            // Sorting by squared distance avoids square roots. The farthest marker gets sibling
            // index 0 and is drawn first, leaving the nearest on top; e.g. distances 5 and 30 put
            // the 30-unit marker at index 0.
            _objectiveIcons = _objectiveIcons.OrderByDescending(icon => (Camera.main.transform.position - icon.transform.position).sqrMagnitude).ToList();

            for (int i = 0; i < _objectiveIcons.Count; i++)
            {
                ObjectiveIcon objectiveIcon = _objectiveIcons[i];

                // Entries whose objects were destroyed compare equal to null under Unity's
                // equality, so they are skipped here but stay in the list.
                if (objectiveIcon != null)
                {
                    objectiveIcon.UIIcon.transform.SetSiblingIndex(i);
                    SetObjective(objectiveIcon);
                }

            }
        }

        /// <summary>
        /// Adds a marker only once, so the calls from both OnEnable and Start add it a single time.
        /// The UIIcon getter instantiates the prefab on first access. The image is then reparented
        /// under this HUD with reset scale and rotation, and its position is overwritten on the
        /// next LateUpdate.
        /// </summary>
        public void RegisterIcon(ObjectiveIcon objectiveIcon)
        {
            if (!_objectiveIcons.Contains(objectiveIcon))
            {
                if (objectiveIcon.UIIcon != null)
                {
                    objectiveIcon.UIIcon.transform.parent = transform;

                    objectiveIcon.UIIcon.transform.position = Vector3.zero;
                    objectiveIcon.UIIcon.transform.localScale = Vector3.one;
                    objectiveIcon.UIIcon.transform.localRotation = Quaternion.identity;
                    objectiveIcon.UIIcon.gameObject.SetActive(true);

                    _objectiveIcons.Add(objectiveIcon);
                }
                else
                {
                    Debug.LogWarning("UIIcon is NULL");
                }
            }
        }

        /// <summary>
        /// Hides the marker image and drops it from the list; for a marker that was never
        /// registered, it only hides the image.
        /// </summary>
        public void RemoveIcon(ObjectiveIcon objectiveIcon)
        {
            objectiveIcon.UIIcon.gameObject.SetActive(false);
            _objectiveIcons.Remove(objectiveIcon);
        }

        /// <summary>
        /// Places one marker. Both margins are converted from reference units to pixels by the
        /// canvas scale; e.g. Offset (40,40) at scale 1.5 keeps the marker 60 pixels from each
        /// edge.
        /// </summary>
        protected void SetObjective(ObjectiveIcon icon)
        {
            Vector2 offset = Offset * _canvasScaler.transform.localScale.x;

            // A positive dot product with camera forward means the target lies in front of the
            // camera plane. Points behind project to mirrored viewport coordinates, so they take
            // the else branch.
            if (Vector3.Dot(icon.transform.position - Camera.main.transform.position, Camera.main.transform.forward) > 0f)
            {
                Vector3 objPos = icon.transform.position;
                Vector2 screenOffsetFinal = offset + (icon.ScreenOffset * _canvasScaler.transform.localScale.x);
                Vector3 screenPoint;

                // True only when the projection fell outside the 0..1 viewport; a point that lies
                // only inside the margin band does not count.
                bool isClamped = ClampWorldToViewportScreen(objPos, screenOffsetFinal, out screenPoint);

                if (isClamped)
                {
                    icon.SetArrowActive(true);
                    // The marker sits on an edge, so the arrow points toward that edge and the
                    // label moves to the opposite side.
                    Alignment currentPointAlignment = GetPointAlignment(GetCenterRotation(screenPoint));
                    icon.SetTextAlignment(currentPointAlignment);
                    icon.SetArrowRotation(GetCornerRotation(currentPointAlignment));
                }
                else
                {
                    icon.SetArrowActive(false);
                    // While the marker is on screen, the arrow is hidden and the Bottem alignment
                    // shows TextTop.
                    icon.SetTextAlignment(Alignment.Bottem);
                }

                // The shown distance is the true world distance from Camera.main times UnitScale,
                // whatever clamping did to the marker's position.
                icon.SetUnit(UnitType, Vector3.Distance(Camera.main.transform.position, icon.transform.position) * UnitScale);

                icon.UIIcon.transform.position = screenPoint;
            }
            else
            {
                float distanceToObject = Vector3.Distance(icon.transform.position, Camera.main.transform.position);

                Vector3 reflecteVector3 = Vector3.Normalize(icon.transform.position - Camera.main.transform.position);
                // Reflecting across the forward axis negates only the component along forward. A
                // target 10 units behind now lies 10 units in front, with its sideways and
                // vertical offsets kept.
                reflecteVector3 = Vector3.Reflect(reflecteVector3, Camera.main.transform.forward);

                // The mirrored point keeps the original distance from the camera.
                Vector3 objPosReverse = Camera.main.transform.position + reflecteVector3 * (distanceToObject);

                Vector3 screenPoint;
                Vector2 screenOffsetFinal = offset + (icon.ScreenOffset * _canvasScaler.transform.localScale.x);

                // Only the screen point is used; the clamped flag is ignored because behind-camera
                // markers are always pushed to an edge below.
                ClampWorldToViewportScreen(objPosReverse, screenOffsetFinal, out screenPoint);
                float rotationAngle = GetCenterRotation(screenPoint);

                // Rebuilds the position from the direction to the centre, so a target behind and
                // to the right lands on the right edge rather than somewhere inside the view.
                screenPoint = FindClosedPointInCorner(rotationAngle, offset + (icon.ScreenOffset * _canvasScaler.transform.localScale.x));
                // Alignment comes from the final edge point, which can differ from the earlier
                // angle once margin clamping has moved it.
                Alignment textAlignment = GetPointAlignment(GetCenterRotation(screenPoint));

                icon.SetArrowActive(true); ;

                icon.UIIcon.transform.position = screenPoint;

                icon.SetArrowRotation(GetCornerRotation(textAlignment));
                icon.SetTextAlignment(textAlignment);
                icon.SetUnit(UnitType, Vector3.Distance(Camera.main.transform.position, icon.transform.position) * UnitScale);
            } 
        }

        /// <summary>
        /// Projects with the Camera field, limits viewport coordinates to 0..1, scales them to
        /// pixels and keeps them at least screenOffset from each edge. E.g. on a 1920-wide screen,
        /// viewport x 1.2 becomes 1, then 1920, then 1860 with a 60-pixel margin, and the method
        /// returns true. z is copied from the world position, not the view depth.
        /// </summary>
        protected bool ClampWorldToViewportScreen(Vector3 pos, Vector2 screenOffset, out Vector3 screenPoint)
        {
            screenPoint = Vector3.zero;
            Vector3 viewPos = Camera.WorldToViewportPoint(pos);

            bool isOutside = false;

            bool isOutsideX = Clamp(viewPos.x, out viewPos.x, 0f, 1f);
            isOutside = Clamp(viewPos.y, out viewPos.y, 0f, 1f);

            screenPoint.x = Mathf.Clamp(viewPos.x * Screen.width, screenOffset.x, Screen.width - screenOffset.x);
            screenPoint.y = Mathf.Clamp(viewPos.y * Screen.height, screenOffset.y, Screen.height - screenOffset.y);
            screenPoint.z = pos.z;

            return (isOutsideX || isOutside);
        }

        //Get Rotation angle to the center that coud be used to compare the subtations of rotation with other angles
        protected float GetCenterRotation(Vector2 ScreenPos)
        {
            Vector2 screenCenter = new Vector2();
            // Screen sizes are integers, so odd sizes floor; e.g. 1081 / 2 gives 540.
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;
            // Angle in degrees, in -180..180, of the vector from the point to the centre. The
            // left-edge middle gives 0, the right 180, the top -90 and the bottom 90.
            return Mathf.Atan2(screenCenter.y - ScreenPos.y, screenCenter.x - ScreenPos.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Maps an edge to an arrow z-rotation in degrees, before each icon's AngleOffset is added;
        /// None gives 0.
        /// </summary>
        protected float GetCornerRotation(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Top:
                    return 180;
                case Alignment.Bottem:
                    return 0;
                case Alignment.Right:
                    return 90;
                case Alignment.Left:
                    return -90;
            }
            return 0;
        }

        /// <summary>
        /// Splits an angle from GetCenterRotation into four sectors bounded by the screen
        /// diagonals.
        /// </summary>
        protected Alignment GetPointAlignment(float rotation)
        {
            Vector2 screenCenter = new Vector2();
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;
            // For 1920x1080, atan2(1920, 1080) is about 60.6, so angle is about 150.6 and 180 -
            // angle is about 29.4, the diagonal's angle from horizontal.
            float angle = Mathf.Atan2(Screen.width, Screen.height) * Mathf.Rad2Deg + 90;

            // Between 29.4 and 150.6 the point lies below the centre; e.g. 90 for the bottom
            // middle.
            if (rotation < angle && rotation > 180 - angle)
            {
                return Alignment.Bottem;
            }
            else if (rotation > -angle && rotation < -(180 - angle))
            {
                // The mirrored sector, -150.6 to -29.4, means the point lies above the centre.
                return Alignment.Top;
            }
            else if (Mathf.Abs(rotation) < 180 - angle)
            {
                // Within 29.4 of 0 the point lies left of the centre.
                return Alignment.Left;
            }
            else if (Mathf.Abs(rotation) > angle)
            {
                // Beyond 150.6 in magnitude the point lies right of the centre.
                return Alignment.Right;
            }

            // Reached only for angles exactly on a diagonal boundary, or for NaN.
            return Alignment.None;
        }

        /// <summary>
        /// Casts a ray from the screen centre in the given direction onto the edge chosen by
        /// GetPointAlignment, then keeps the result inside the margins. None leaves (0,0), which
        /// the final clamp moves to the lower-left margin corner.
        /// </summary>
        Vector2 FindClosedPointInCorner(float rotation, Vector2 screenOffset)
        {
            Vector2 screenCenter = new Vector2();
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;
            Alignment alignment = GetPointAlignment(rotation);

            Vector2 cornerPoint = Vector2.zero;
            switch (alignment)
            {
                case Alignment.Left:

                    // Left, 1920x1080, rotation -10: 960 * tan(10) ≈ 169, so y ≈ 709 on the left
                    // edge. Negating the angle makes points above the centre land above it.
                    cornerPoint.y = screenCenter.x * Mathf.Tan(-rotation * Mathf.Deg2Rad);
                    cornerPoint.y = Mathf.Clamp(screenCenter.y + cornerPoint.y, 0f, Screen.height);
                    cornerPoint.x = 0;
                    break;
                case Alignment.Right:

                    // For Right the angle is near ±180, where tan is near 0; e.g. 170 gives about
                    // -169, so y ≈ 371.
                    cornerPoint.y = screenCenter.x * Mathf.Tan(rotation * Mathf.Deg2Rad);
                    cornerPoint.y = Mathf.Clamp(screenCenter.y + cornerPoint.y, 0f, Screen.height);
                    cornerPoint.x = Screen.width;
                    break;
                case Alignment.Top:

                    // The 90-degree shift centres the top sector on tan 0: rotation -90 gives
                    // tan(180) = 0, so x is the screen centre.
                    cornerPoint.x = screenCenter.y * Mathf.Tan((-rotation + 90) * Mathf.Deg2Rad);
                    cornerPoint.x = Mathf.Clamp(screenCenter.x + cornerPoint.x, 0f, Screen.width);
                    cornerPoint.y = Screen.height;
                    break;
                case Alignment.Bottem:

                    // Same shift for the bottom sector: rotation 90 gives tan(180) = 0, so x is
                    // the centre.
                    cornerPoint.x = screenCenter.y * Mathf.Tan((rotation + 90) * Mathf.Deg2Rad);
                    cornerPoint.x = Mathf.Clamp(screenCenter.x + cornerPoint.x, 0f, Screen.width);
                    cornerPoint.y = 0;
                    break;
                default:
                    break;
            }

            // The same margin clamp as for in-view markers.
            cornerPoint.x = Mathf.Clamp(cornerPoint.x, screenOffset.x, Screen.width - screenOffset.x);
            cornerPoint.y = Mathf.Clamp(cornerPoint.y, screenOffset.y, Screen.height - screenOffset.y);

            return cornerPoint;
        }

        /// <summary>
        /// Writes value limited to min..max and returns true when a limit was applied; e.g. 1.3
        /// with 0..1 gives 1 and true, and 0.5 gives 0.5 and false. NaN passes through unchanged
        /// and returns false.
        /// </summary>
        public static bool Clamp(float value, out float clampValue, float min, float max)
        {
            clampValue = value;
            if (value < min)
            {
                clampValue = min;
                return true;
            }
            else if (value > max)
            {
                clampValue = max;
                return true;
            }

            return false;
        }
    }
}
