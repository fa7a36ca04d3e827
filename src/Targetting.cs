/*
 * Drives the player's aim HUD. Each physics step it casts a ray from the screen point under Center
 * against TargetLayer, takes the root object of the hit as the current target, tints the crosshair
 * and health bar, and announces target changes and locks through EventManager. Each frame, Update
 * places the health bar above the target and refreshes its fill. It drops the target when the
 * target dies, leaves range or drifts too far from screen center. Start sets range and stickiness
 * from difficulty, and other code can ask for the crosshair position and current target through
 * callback requests.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Targetting : MonoBehaviour
{

    public LayerMask TargetLayer;
    public RectTransform AimCrosshair;
    Vector3 PreviousAimCrosshairPos;
    public RectTransform Center;
    public RectTransform TargetHealth;
    public Image HealthBar;

    public Text Name;

    private Transform curTarget;
    private Health curHealth;
    private Camera mainCam;
    private float distance;
    private float targetHealthOffset = 5;
    private Image aim;
    private float lockonRange = 150;
    private float targetSize;
    private bool locked;
    private Transform lookatTarget;
    /// <summary>
    /// Scales how far the target's screen position may drift from Center before the target is
    /// dropped. Start overwrites it from difficulty.
    /// </summary>
    public float stickyTargetAmount = 500;
    private bool UseLockOn = true;
    public CameraZoom.ZoomType zoomType;
    public float ZoomDistance;

    /// <summary>
    /// Turning lock-on off clears the look-at target and broadcasts a null lock, but leaves the
    /// locked flag and the current target in place.
    /// </summary>
    private void Toggle(bool _toggle)
    {
        UseLockOn = _toggle;
        if (!_toggle)
        {
            lookatTarget = null;
            EventManager.TargetLocked(null);
        }
    }
    /// <summary>
    /// Subscribes to the toggle and query events. OnDisable removes the same three handlers.
    /// </summary>
    private void OnEnable()
    {
        Toggle(WelbeVel.Singleton<Account>.Instance.AutoAim);
        EventManager.OnToggleTargeting += Toggle;
        EventManager.OnRequestTargettingLocation += EventManager_OnRequestTargettingLocation;
        EventManager.OnRequestTarget += EventManager_OnRequestTarget;

        TargetHealth.gameObject.SetActive(false);
        PreviousAimCrosshairPos = AimCrosshair.transform.position;
    }

    private void OnDisable()
    {
        EventManager.OnToggleTargeting -= Toggle;
        EventManager.OnRequestTargettingLocation -= EventManager_OnRequestTargettingLocation;
        EventManager.OnRequestTarget -= EventManager_OnRequestTarget;
    }

    // Use this for initialization
    void Start()
    {
        Toggle(WelbeVel.Singleton<Account>.Instance.AutoAim);

        mainCam = Camera.main;

        aim = AimCrosshair.GetComponent<Image>();

        int _dif = WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty;
        // Difficulty 0 gives stickiness 500 and range 200. Difficulty 1 gives 300 and 150.
        // Difficulty 2 gives 100 and 100.
        stickyTargetAmount = 500 - (200 * _dif);
        lockonRange = 200 - (50 * _dif);
    }

    void EventManager_OnRequestTargettingLocation(Action<Vector2> callback)
    {
        callback((Vector2)AimCrosshair.transform.position);
    }

    void EventManager_OnRequestTarget(Action<Transform> callback)
    {
        callback(curTarget);
    }

    void FixedUpdate()
    {
        // Center's position is used as a screen point, so the ray passes through that spot of the
        // UI. The cast is limited to lockonRange world units.
        Ray ray = mainCam.ScreenPointToRay(Center.transform.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, lockonRange, TargetLayer))
        {
            // The target is the root of whichever child collider was hit.
            curTarget = hit.collider.transform.root;

            CharacterShip charShip = curTarget.GetComponent<CharacterShip>();

            if (charShip != null)
            {
                // targetSize keeps its previous value when the root has no CharacterShip. A size
                // of zero falls back to 25.
                targetSize = charShip.ShipSize;
                if (charShip.Data != null)
                {
                    Name.gameObject.SetActive(true);
                    Name.text = charShip.Data.UIFriendlyName;
                }
                else
                {
                    Name.gameObject.SetActive(false);
                }
            }
            if (targetSize == 0f)
            {
                targetSize = 25f;
            }
            curHealth = curTarget.GetComponent<Health>();

            if (curHealth != null)
            {
                TargetHealth.gameObject.SetActive(true);
            }

            // Allies are only tinted green and are never locked.
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ally"))
            {
                aim.color = Color.green;
                HealthBar.color = Color.green;
            }
            else
            {
                Health h = curHealth;
                if (h == null)
                {
                    h = hit.collider.gameObject.GetComponentInParent<Health>();
                }

                if (h != null)
                {
                    if (h.IsAlive())
                    {
                        aim.color = Color.red;
                        HealthBar.color = Color.red;

						// The lock is taken only once: locked stays true until ResetTarget, so
						// later hits on other enemies do not change lookatTarget.
						if (!locked)
						{
							LockAim (h.transform);
						}
                    }
					else
					{
						aim.color = Color.white;
					}
                }
                else
                {
                    aim.color = Color.white;
                    // Without any Health, the method returns before broadcasting or storing the
                    // distance. Update then resets, because curHealth is null.
                    return;
                }
            }

            if (UseLockOn)
            {
                // Tell the rest of the game we have target Lock.
                EventManager.TargetChanged(curTarget);
            }
       
			// Used by Update, where 150 / distance scales the HUD offsets.
			distance = hit.distance;
        }
        else
        {
            // lost target ///
            Debug.DrawRay(ray.origin, ray.direction * 10000, Color.red);

            if (curTarget == null)
            {
                aim.color = Color.white;
            }
        }
    }

	/// <summary>
	/// Records the lock regardless of UseLockOn but broadcasts it only when lock-on is enabled.
	/// </summary>
	void LockAim(Transform target)
	{
		lookatTarget = target;
		locked = true;

		if (UseLockOn)
		{
			// Tell the rest of the game we have target Lock.
			EventManager.TargetLocked(lookatTarget); 
		}
	}

    /// <summary>
    /// Clears target, health and lock, recenters the crosshair, hides the health bar and broadcasts
    /// null for both the target change and the lock.
    /// </summary>
    private void ResetTarget()
    {
        curTarget = null;
        curHealth = null;
        TargetHealth.gameObject.SetActive(false);
        AimCrosshair.position = Center.position;
        PreviousAimCrosshairPos = AimCrosshair.position;
        // Tell the rest of the game we have NO target Lock.
        EventManager.TargetChanged(curTarget);

        // Target Lock //
		locked = false;
        lookatTarget = null;
        EventManager.TargetLocked(null);
    }

    void Update()
    {
        if (curTarget != null && curHealth != null)
        {
            // For example, a hit 50 units away gives 150 / 50 = 3.
            float aimAmount1 = (1 / distance) * 150;
            // Drops the target when it is dead, when it is farther than lockonRange from the
            // camera, or, only when unzoomed, when its screen point drifts from Center. With
            // aimAmount1 3, targetSize 25 and stickiness 500, the squared drift must exceed 3 ×
            // 12500 = 37500, about 194 pixels.
            if (!curHealth.IsAlive() || (curTarget.position - mainCam.transform.position).sqrMagnitude > lockonRange * lockonRange || ((ZoomDistance == 0) && ((PreviousAimCrosshairPos - Center.position).sqrMagnitude / aimAmount1 > stickyTargetAmount * targetSize)))
            {
                ResetTarget();
                return;
            }
            if (mainCam != null)
            {
                int zoomTypeReducutioncompensator = 1;
                // Hybrid zoom triples the zoom-based height offset of the health bar.
                if (zoomType == CameraZoom.ZoomType.Hybrid)
                    zoomTypeReducutioncompensator = 3;
                Vector3 point = mainCam.WorldToScreenPoint(curTarget.position);

 
                TargetHealth.position = ZoomDistance != 0 ? (new Vector3(point.x, point.y + targetHealthOffset + (aimAmount1 * zoomTypeReducutioncompensator * ZoomDistance))) : (new Vector3(point.x, point.y + targetHealthOffset + (aimAmount1 * 10)));
                HealthBar.fillAmount = curHealth.CurrentHealth / curHealth.StartHealth;
                // This holds the target's projected screen point raised by aimAmount1 × 3, not the
                // crosshair, and the drift test above compares it to Center.
                PreviousAimCrosshairPos = new Vector3(point.x, point.y + aimAmount1 * 3, 0);

            }

        }
        else if (curTarget != null || curHealth != null || TargetHealth.gameObject.activeInHierarchy)
        {
            // Clears leftover state when the target or its health was lost, or when the bar still
            // shows without a target.
            ResetTarget();
        }
    }
}
