/*
 * Third-person chase camera that follows playerCar, turning toward yaw around it and moving back,
 * or forward when zoomed, with a raycast against LayerMask. Update tracks a sideways tilt and sets
 * field of view from speed. LateUpdate runs DoLogic after movement, so each frame the camera uses
 * the car's final position. DoLogic and DoLockLogic share the same placement steps and both pass
 * the rotation to SetCameraNormalPosition. That method also moves the targetting centre and
 * crosshair and reports the aim point. currentRotXOffset is static, so it is shared by every
 * instance.
 */
using UnityEngine;

public class RCCCamera : MonoBehaviour
{
    [Header("Camera Properties")]
    public LayerMask LayerMask;

    public Transform playerCar;
    public Rigidbody playerRigid;
    Camera cam;

    public Vector3 RotationOffset;

    public Vector3 CurrentMovementRotation;

    public float HitDistanceDamp = 1f;

    public float distance = 6.0f;
    public float height = 2f;
    public float heightOffset = 0.75f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public bool useSmoothRotation = true;
    public float minimumFOV = 50f;
    public float maximumFOV = 70f;
    public float maximumTilt = 15f;
    public float snapThreshold = 25f;

    /// <summary>
    /// Zero means field of view follows speed; any other value fixes it.
    /// </summary>
    [HideInInspector]
    public float FieldOfView = 0f;

    public float yaw;
    float tiltAngle = 0f;
    private float desiredRotXOffset = 3f;
    protected float currentHitDistance;

    Transform target;
    protected float lastYaw = 0;

    public Targetting targetting;
    public Vector3 targettingPosition;
    private float currentHeight;
    private float defaultHeight;
    private float desiredHeight;

    public static float currentRotXOffset;
    private float defaultRotXOffset;

    private float currentDistance;
    public float ZoomDistance;
    private float currentZoomDistance;

    public static float reverseOffset;

    protected virtual void OnEnable()
    {
        EventManager.OnTargetLocked += EventManager_OnTargetLock;
    }

    protected virtual void OnDisable()
    {
        EventManager.OnTargetLocked -= EventManager_OnTargetLock;
    }

    protected virtual void Start()
    {
        // Without a rigidbody yet, Init snaps the camera behind the car, if one is set, before the
        // first follow frame.
        if (!playerRigid)
            Init();

        // These defaults are the values the camera eases back to whenever ZoomDistance is zero.
        currentHeight = defaultHeight = targetting.Center.position.y;
        currentRotXOffset = defaultRotXOffset = RotationOffset.x;
        // desiredHeight is half the screen height in pixels, which the targetting centre eases
        // toward while zoomed.
        desiredHeight = Screen.height / 2;

        currentHitDistance = distance;
    }

    void Init()
    {
        if (playerCar)
            ForceSnap();
    }

    void EventManager_OnTargetLock(Transform item)
    {
        // Locks onto the item's root, so the whole object rather than a child part is tracked; a
        // null item clears the lock.
        if (item)
            target = item.root;
        else
            target = null;
    }

    protected virtual void Update()
    {
        if (playerCar)
        {
            if (playerRigid != playerCar.GetComponent<Rigidbody>())
                playerRigid = playerCar.GetComponent<Rigidbody>();

            float previousAngle = tiltAngle;
            Vector3 tempLocalVelocity = playerCar.InverseTransformDirection(playerRigid.velocity);

            // Tilt eases toward the negated sideways local velocity, clamped to plus or minus 35,
            // at twice the frame time per frame.
            tiltAngle = Mathf.Lerp(previousAngle, Mathf.Clamp(-tempLocalVelocity.x, -35f, 35f), Time.deltaTime * 2f);

            if (!cam)
                cam = GetComponent<Camera>();

            if (!cam)
                cam = GetComponentInChildren<Camera>();

            if (FieldOfView == 0f)
                cam.fieldOfView = Mathf.Lerp(minimumFOV, maximumFOV, (playerRigid.velocity.magnitude * 3f) / 150f);
            else
                cam.fieldOfView = FieldOfView;
        }
    }

    public void ForceSnap()
    {
        if (playerCar)
        {
            if (!playerRigid)
            {
                if (playerRigid != playerCar.GetComponent<Rigidbody>())
                    playerRigid = playerCar.GetComponent<Rigidbody>();
            }

            float currentAngle = playerCar.eulerAngles.y;
            Quaternion currentRotation = Quaternion.Euler(0f, currentAngle, 0f);

            transform.position = playerCar.position;
            // Backs off by distance along the car's flat heading, then lifts to height above the
            // car, aims at heightOffset above it and drops any roll.
            transform.position -= currentRotation * Vector3.forward * distance;

            transform.position = new Vector3(transform.position.x, playerCar.position.y + height, transform.position.z);
            transform.LookAt(new Vector3(playerCar.position.x, playerCar.position.y + heightOffset, playerCar.position.z));
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
        }
    }

    private void LateUpdate()
    {
        DoLogic();
    }

    protected virtual void DoLogic()
    {
        if (playerCar && playerRigid)
        {
            float currentAngle = yaw;

            float wantedHeight = (playerCar.position.y) + height;

            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;

            // With smooth rotation, damping rises with speed and reaches 3 at about 13.3 units per
            // second, so a stopped car gives zero damping and the camera stops turning.
            if (useSmoothRotation)
                rotationDamping = Mathf.Lerp(0f, 3f, (playerRigid.velocity.magnitude * 3f) / 40f);

            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, currentAngle, rotationDamping * Time.deltaTime);
            // Height snaps to wantedHeight each frame; only rotation is damped.
            currentHeight = wantedHeight;

            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Placement starts at the car's position; SetCameraNormalPosition then pulls it back
            // along the rotation by currentHitDistance.
            transform.position = playerCar.position;
            transform.rotation = currentRotation * Quaternion.Euler(RotationOffset) * Quaternion.Euler(CurrentMovementRotation);

            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            SetCameraNormalPosition(currentRotation);
        }
    }

    protected virtual void DoLockLogic()
    {
        if (playerCar && target && playerRigid)
        {
            // Faces the locked target, shifted by how far yaw has moved from lastYaw.
            float currentAngle = (Quaternion.LookRotation(target.position - transform.position).eulerAngles.y) - (lastYaw - yaw);

            float wantedHeight = (playerCar.position.y) + height;

            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;

            if (useSmoothRotation)
                rotationDamping = Mathf.Lerp(0f, 3f, (playerRigid.velocity.magnitude * 3f) / 40f);

            // Turning slows as zoom grows; e.g. ZoomDistance 3 divides the rate by 2.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, currentAngle, rotationDamping * Time.deltaTime / (ZoomDistance / 1.5f));
            currentHeight = wantedHeight;

            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            transform.position = playerCar.position;
            transform.rotation = currentRotation * Quaternion.Euler(RotationOffset) * Quaternion.Euler(CurrentMovementRotation);

            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            SetCameraNormalPosition(currentRotation);
        }
    }

    private void SetCameraNormalPosition(Quaternion _currentRotation)
    {
        targetting.ZoomDistance = ZoomDistance;

        float hitDistanceDamp = 5f;
        Vector3 direction;
        float distanceFromObject;
        // Unzoomed: the pitch offset and targetting height ease back to their defaults at a fixed
        // rate of 5, and the probe runs backwards over the full distance.
        if (ZoomDistance == 0)
        {
            currentRotXOffset = Mathf.Lerp(currentRotXOffset, defaultRotXOffset, hitDistanceDamp * Time.deltaTime);
            RotationOffset = new Vector3(currentRotXOffset, RotationOffset.y, RotationOffset.z);

            currentHeight = Mathf.Lerp(currentHeight, defaultHeight, hitDistanceDamp * Time.deltaTime);
            targetting.Center.position = new Vector3(targetting.Center.position.x, currentHeight, 0f);
            targetting.AimCrosshair.position = new Vector3(targetting.Center.position.x, currentHeight, 0f);
            EventManager.AimPositionChanged(targetting.AimCrosshair.transform.position);

            direction = Vector3.Normalize(transform.position - (transform.position + _currentRotation * Vector3.forward * distance));
            distanceFromObject = distance - ZoomDistance;
        }
        else
        {
            // Zoomed: the easing rate scales with ZoomDistance, pitch eases toward 3 degrees, the
            // crosshair sits one unit below the centre, and the probe runs forward for
            // ZoomDistance minus 4.5.
            hitDistanceDamp = HitDistanceDamp * (ZoomDistance / 3f);
            currentRotXOffset = Mathf.Lerp(currentRotXOffset, desiredRotXOffset, hitDistanceDamp * Time.deltaTime);
            RotationOffset = new Vector3(currentRotXOffset, RotationOffset.y, RotationOffset.z);

            currentHeight = Mathf.Lerp(currentHeight, desiredHeight, hitDistanceDamp * Time.deltaTime);
            targetting.Center.position = new Vector3(targetting.Center.position.x, currentHeight, 0f);
            targetting.AimCrosshair.position = new Vector3(targetting.Center.position.x, currentHeight - 1f, 0f);
            EventManager.AimPositionChanged(targetting.AimCrosshair.transform.position);

            direction = Vector3.Normalize(_currentRotation * Vector3.forward * ZoomDistance);
            distanceFromObject = ZoomDistance - 4.5f;
        }

        RaycastHit hit;
        if (Physics.Raycast(transform.position, direction, out hit, distanceFromObject, LayerMask))
        {
            // A hit stops the camera one unit short of the obstacle. When zoomed the sign flips,
            // so the subtraction below moves it forward; e.g. a hit at 4 gives -3.
            currentHitDistance = ZoomDistance > 0 ? -hit.distance + 1f : hit.distance - 1f;
        }
        else
            currentHitDistance = Mathf.Lerp(currentHitDistance, distance - ZoomDistance, hitDistanceDamp * Time.deltaTime);

        transform.position -= _currentRotation * Vector3.forward * currentHitDistance;
    }
}
