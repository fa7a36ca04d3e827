/*
 * Drives one turret. Event handlers and the Rotate methods only set a desired yaw and pitch, and
 * Update eases the turret's local yaw (and the barrel's pitch when CanPitch) toward them each
 * frame. canAttackAngle, set by Rotate against the rotation limits, decides whether Update follows
 * those angles or swings back to startY, and it gates CanAttack together with the fire rate. When
 * a player exists and this gun's root is not that player, Start drops the event handlers that
 * OnEnable added. Fire plays the muzzle flashes and a DOTween recoil kick.
 */
using DG.Tweening;
using UnityEngine;
using ZenmerexGame.BoundsBox;

public class Gun : MonoBehaviour
{

    public GameObject Barrel;
    public Transform[] FirePositions;
    public ParticleSystem[] MuzzleFlashes;

    /// <summary>
    /// Barrel pitch angles that DoPitch lerps between. A zero vector turns off camera-driven pitch.
    /// </summary>
    public Vector2 PitchLimit = Vector2.zero;
    /// <summary>
    /// These bound desiredX, the pitch computed in Rotate(Quaternion) for world-space rotations.
    /// </summary>
    public float MaxYaw = 11;
    public float MinYaw = -40;
    public float RotateSpeedY = 300;
    public float RotateSpeedX = 20;

    /// <summary>
    /// True when the wrapped yaw window crosses 0/360, so Rotate tests its two pieces separately.
    /// </summary>
    private bool inverted = true;
    /// <summary>
    /// Starting at negative infinity lets the first CanAttack pass the fire-rate check.
    /// </summary>
    private float lastAttackTime = Mathf.NegativeInfinity;
    /// <summary>
    /// False while the requested yaw sits on or outside the rotation limit. Update then returns to
    /// startY and CanAttack refuses.
    /// </summary>
    private bool canAttackAngle = true;
    /// <summary>
    /// Cleared while a target is locked, so the Rotate calls fall through to LookAtTarget.
    /// </summary>
    public bool canRotate = true;

    public bool DoDebug;
    /// <summary>
    /// The yaw window as local angles in 0..360, with x as the lower bound and y as the upper.
    /// </summary>
    private Vector2 RotationLimit;
    private float startY, desiredY, desiredX;
    private Transform parent;
    private bool isPlayer;
    private bool _canPitch;
    public bool CanPitch
    {
        get { return _canPitch; } set { _canPitch = value; }
    }
    private bool _canLock;
    public bool CanLock
    {
        get { return _canLock; }
        set { _canLock = value; }
    }
    private void OnEnable()
    {
        EventManager.OnCameraPitchChanged += EventManager_OnCameraPitchChanged;
        EventManager.OnTargetChanged += EventManager_OnTargetChanged;
        if (CanLock)
            EventManager.OnTargetLocked += EventManager_OnTargetLocked;
        // Without a barrel there is nothing to pitch, so Update and the camera pitch handler skip
        // pitching.
        if (Barrel == null)
            CanPitch = false;
    }

    private void OnDisable()
    {
        // Non-player guns already removed these handlers in Start.
        if (isPlayer)
        {
            EventManager.OnCameraPitchChanged -= EventManager_OnCameraPitchChanged;
            EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            if (CanLock)
                EventManager.OnTargetLocked -= EventManager_OnTargetLocked;
        }
    }

    private void EventManager_OnTargetChanged(Transform target)
    {
    }


    private Transform lockedTarget;
    private void EventManager_OnTargetLocked(Transform target)
    {
        // A non-null target stops Rotate from steering and lets LookAtTarget turn toward it
        // instead. Null releases the lock and resets the desired and start angles to the current
        // pose, so the turret holds still.
        canRotate = target == null;
        lockedTarget = target;
        if (target == null)
        {
            desiredY = transform.localEulerAngles.y;
            desiredX = transform.localEulerAngles.x;
            startY = transform.localEulerAngles.y;
            canAttackAngle = true;
        }
    }

    void EventManager_OnCameraPitchChanged(float item)
    {
        if (CanPitch)
        {
            // Maps the camera value to 0..1 as 0.5 - item/15. For example, item 0 gives 0.5,
            // midway between the limits, and item -7.5 gives 1. Mathf.Lerp in DoPitch clamps
            // anything past 0..1.
            if (PitchLimit != Vector2.zero)
                DoPitch(-item / 15 + 0.5f);
        }
    }

    void Start()
    {
        desiredY = transform.localEulerAngles.y;
        // Rotate subtracts this root's world yaw to get local angles.
        parent = transform.root;
        Transform p = EventManager.RequestPlayer();
        // If no player is found, the gun counts as the player's.
        if (p != null && parent != p)
        {
            isPlayer = false;
            EventManager.OnCameraPitchChanged -= EventManager_OnCameraPitchChanged;
            EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            EventManager.OnTargetLocked -= EventManager_OnTargetLocked;
        }
        else
        {
            isPlayer = true;
        }
    }
    
    void Update()
    {
        float currentAngleY = 0;
        float currentAngleX = 0;

        if (canAttackAngle)
        {
            // MoveTowardsAngle takes the short way around 360, stepping RotateSpeedY degrees per
            // second. For example, 300 at 60 fps moves 5 degrees a frame.
            currentAngleY = Mathf.MoveTowardsAngle(transform.localEulerAngles.y, desiredY, RotateSpeedY * Time.deltaTime);
            if (CanPitch)
                currentAngleX = Mathf.MoveTowardsAngle(Barrel.transform.localEulerAngles.x, desiredX, RotateSpeedX * Time.deltaTime);
        }
        else
        {
            // The target is outside the limit, so the turret swings back to startY at a fixed 150
            // degrees per second and levels the barrel.
            currentAngleY = Mathf.MoveTowardsAngle(transform.localEulerAngles.y, startY, 150f * Time.deltaTime);
            if (CanPitch)
                currentAngleX = Mathf.MoveTowardsAngle(Barrel.transform.localEulerAngles.x, 0, RotateSpeedX * Time.deltaTime);
        }

        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, currentAngleY, transform.localEulerAngles.z);
        if (CanPitch)
            Barrel.transform.localEulerAngles = new Vector3(currentAngleX, Barrel.transform.localEulerAngles.y,
                Barrel.transform.localEulerAngles.z);
    }


    public bool CanAttack(float fireRate)
    {
        // The comparison is strict: with fireRate 0.5 and the last shot at 10.0, it passes only
        // once Time.time exceeds 10.5. Success stores the time, so calling this uses up the shot.
        bool can = canAttackAngle && lastAttackTime + fireRate < Time.time;
        if (DoDebug)
        {
            Debug.Log("Can attack angle is: " + canAttackAngle);
            Debug.Log("fire time is: " + (lastAttackTime + fireRate < Time.time));
        }
        if (can)
        {
            lastAttackTime = Time.time;
        }
        return can;
    }

    [Header("Recoil")]
    public GameObject RecoilObject;
    public float KickAmount;
    private DG.Tweening.Tween recoilTween;

    public void Fire()
    {
        // Restarting the one-second timer keeps the flashes on until one second after the latest
        // shot.
        CancelInvoke("DisableFX");
        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(true);
            MuzzleFlashes[i].Play();
        }

        Invoke("DisableFX", 1);

        if (RecoilObject != null)
        {
            // Kills any running kick or return tween and snaps Z to 0. It then kicks to KickAmount
            // over 0.2s, and RecoilComplete eases back to 0 over 1s.
            if (recoilTween != null)
            {
                recoilTween.Kill();
            }
            RecoilObject.transform.localPosition = new Vector3(RecoilObject.transform.localPosition.x,
                RecoilObject.transform.localPosition.y, 0);
            recoilTween = RecoilObject.transform.DOLocalMoveZ(KickAmount, 0.2f)
                .OnComplete(RecoilComplete);
        }
    }

    void RecoilComplete()
    {
        recoilTween = RecoilObject.transform.DOLocalMoveZ(0, 1f);
    }

    void DisableFX()
    {
        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(false);
        }
    }


    public void SetRotationLimit(Vector2 limit)
    {
        // The current yaw becomes the centre the limits are offset from and the angle Update
        // returns to when a target is out of range.
        startY = transform.localEulerAngles.y;
        // localEulerAngles gives 0..360, so both limits are wrapped into 0..360.
        // Example: limit (-40, 11) at startY 0 gives (320, 11), which is inverted. At startY 90 it
        // gives (50, 101), which is not inverted.
        float X = Mathf.Repeat(startY + limit.x, 360);
        RotationLimit = new Vector2(X, Mathf.Repeat(startY + limit.y, 360));
        // Inverted means the window wraps past 360, as in (320, 11).
        inverted = RotationLimit.x > RotationLimit.y;
        if (DoDebug)
        {
            Debug.Log("Set Rotation limit on: " + gameObject.name);
            Debug.Log("Approximately 0 is: " + Mathf.Approximately(0, startY));
            Debug.Log("Start Y is: " + startY);
            Debug.Log("X limit is: " + X);
            Debug.Log("Rotation limit is: " + RotationLimit);
        }
    }

    /// <summary>
    /// When false, Rotate accepts any yaw and always allows attacking.
    /// </summary>
    public bool HasRotationLimit;

    /// <summary>
    /// used to manual tell gun what angle (world world space Y) to face towards
    /// </summary>
    /// <param name="angle"></param>
    public void Rotate(float angle)
    {
        if (canRotate)
        {
            if (HasRotationLimit)
            {
                Vector3 parentAngle = parent.eulerAngles;
                // Turns the world yaw into a root-relative yaw and lifts values at or below 0 by
                // 360 to match the 0..360 limits. Example: angle 30 with parent yaw 60 gives -30,
                // then 330.
                float localY = angle - parentAngle.y;
                if (localY <= 0)
                {
                    localY += 360;
                }

                // With window (320, 11), a localY of 330 is clamped into 320..360. A localY of 50
                // takes the else branch, clamps to 11, and sets canAttackAngle false because 11 is
                // not below 11.
                if (inverted)
                {
                    if (localY > RotationLimit.x)
                    {
                        desiredY = Mathf.Clamp(localY, RotationLimit.x, 360);
                        canAttackAngle = desiredY > RotationLimit.x && desiredY < 360;
                    }
                    else
                    {
                        desiredY = Mathf.Clamp(localY, 0, RotationLimit.y);
                        canAttackAngle = desiredY > 0 && desiredY < RotationLimit.y;
                    }
                }
                else
                {
                    // Strict comparisons mean a yaw clamped onto either edge counts as out of
                    // reach.
                    desiredY = Mathf.Clamp(localY, RotationLimit.x, RotationLimit.y);
                    canAttackAngle = desiredY > RotationLimit.x && desiredY < RotationLimit.y;
                }
            }
            else
            {
                // parent is set in Start, and this covers Rotate calls that arrive before it.
                if (!parent)
                {
                    parent = transform.root;
                }
                // No wrapping happens here, and MoveTowardsAngle in Update handles negative
                // angles.
                Vector3 parentAngle = parent.eulerAngles;
                float localY = angle - parentAngle.y;
                desiredY = localY;
                canAttackAngle = true;
            }
        }
        else
        {
            LookAtTarget();
        }
    }

    public bool Rotate(Quaternion rotation, bool localRotation = false)
    {
        if (canRotate)
        {
            if (!parent)
            {
                parent = transform.root;
            }

            Vector3 rotationAngle = rotation.eulerAngles;
            // A local rotation uses the quaternion's own Euler yaw and pitch directly as targets.
            if (localRotation)
            {
                desiredY = rotationAngle.y;
                desiredX = rotationAngle.x;
            }
            else
            {
                float parentY = rotationAngle.y - parent.eulerAngles.y;
                desiredY = parentY;

                // Estimates pitch as the arcsine of the dot product of the gun's forward with the
                // rotation's up, in degrees, then clamps it to MinYaw..MaxYaw (default -40..11).
                float degrees = Mathf.Asin(Vector3.Dot(transform.forward, rotation * Vector3.up)) * Mathf.Rad2Deg;
                desiredX = Mathf.Clamp(degrees
                    , MinYaw, MaxYaw);
            }

            canAttackAngle = true;
        }
        else
        {
            LookAtTarget();
        }

        // Reports whether the turret already faces within about 18 degrees of the requested
        // direction (cos 18° ≈ 0.95), whichever branch ran.
        if (Vector3.Dot((rotation * Vector3.forward), transform.forward) > 0.95f)
        {
            return true;
        }

        return false;
    }



    public void DoPitch(float pitch)
    {
        // pitch 0..1 maps between PitchLimit.x and PitchLimit.y, and the barrel is set at once
        // without easing.
        float pitchAmount = Mathf.Lerp(PitchLimit.x, PitchLimit.y, pitch);
        Barrel.transform.localEulerAngles = new Vector3(pitchAmount, Barrel.transform.localEulerAngles.y, Barrel.transform.localEulerAngles.z);
    }

    public bool LockOnTarget(Transform target)
    {
        if (target == null)
        {
            return false;
        }

        BoundsBox boundsBox = target.GetComponent<BoundsBox>();
        // Aims at BoundsBox.ClosestPoint from the first fire position when the target has a
        // BoundsBox, otherwise at the target's pivot. FirePositions must have at least one entry.
        Vector3 direction = Vector3.Normalize((boundsBox != null ? boundsBox.ClosestPoint(FirePositions[0].position) : target.position) - transform.position);
        // Returns true once roughly aligned, as reported by Rotate(Quaternion).
        return Rotate(Quaternion.LookRotation(direction));
    }

    public bool CanHitTarget(Transform target, LayerMask layerMask)
    {
        BoundsBox boundsBox = target.GetComponent<BoundsBox>();
        Vector3 pos = FirePositions[0].position;

        Vector3 lookPos = boundsBox != null ? boundsBox.ClosestPoint(FirePositions[0].position) : target.position;
        // The ray reaches 5 units past the aim point so it can still reach the target's collider.
        float magnitude = Vector3.Distance(lookPos, pos) + 5;
        Vector3 lookDir = Vector3.Normalize(lookPos - pos);


        RaycastHit hit;
        if (Physics.Raycast(pos, lookDir, out hit, magnitude, layerMask))
        {
            // Only a hit on the target's own transform counts; anything else hit first means
            // blocked. The green, blue and red lines show each outcome in the Scene view.
            if (hit.transform == target)
            {
                Debug.DrawLine(pos, hit.point, Color.green);
                return true;
            }
            else
            {
                Debug.DrawLine(pos, hit.point, Color.blue);
            }
        }
        else
        {
            Debug.DrawRay(pos, lookDir * magnitude, Color.red);
        }
        return false;
    }

    void LookAtTarget()
    {
        if (lockedTarget && CanLock)
        {
            Quaternion rotation = Quaternion.LookRotation(lockedTarget.position - transform.position);
            // Quaternion.Slerp clamps its factor, so deltaTime*150 snaps straight to the target
            // whenever a frame lasts 1/150 s or more. desiredY follows so Update does not pull the
            // turret back.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 150);
            desiredY = transform.localEulerAngles.y;
        }
    }
}
