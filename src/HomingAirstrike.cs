/*
 * A homing projectile that turns toward its target each frame and moves along its forward axis in
 * FixedUpdate. When the target is missing or AirstrikeSpawner reports it dead, it tries the
 * closest-target search, then EventManager.RequestTarget, then a random enemy. With none found it
 * self-destructs. Speed ramps toward double its value at enable, and SelfDestruct restores it so a
 * later use starts from the same baseline.
 */
using DG.Tweening;
using UnityEngine;

public class HomingAirstrike : Projectile
{
    public Ease EaseType;
    public float Speed;
    public float Acceleration;
    public float RotationSpeed;

    public Transform Newtarget;
    private Health targetHealth;
    public Rigidbody Rigidbody { get; protected set; }
    private float startSpeed;

    private Quaternion targetRotation;
    private Transform player;

    protected override void Awake()
    {
        base.Awake();
        Rigidbody = GetComponent<Rigidbody>();
        player = EventManager.RequestPlayer();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The baseline is captured on each enable and is what the doubling and SelfDestruct refer
        // to.
        startSpeed = Speed;
    }

    public override void SetProjectile(Transform _target, Vector3 targetPos, float dam, bool useDamageRadius, System.Action<Vector3> onHitCallback = null)
    {
        Newtarget = _target;
        base.SetProjectile(_target, targetPos, dam, useDamageRadius, onHitCallback);
        // The first heading faces the given position, and Update then turns toward the target
        // transform.
        transform.LookAt(targetPos);
    }

    private void FixedUpdate()
    {
        if (Newtarget != null)
        {
            // Velocity is assigned, not added, so only the current forward direction and Speed set
            // the motion.
            Rigidbody.velocity = transform.forward * Speed;
        }
    }

    private void Update()
    {
        if (Newtarget == null)
        {
            //Try and get another target. This happens when we are shooting at big targets
            GetBestTarget();
        }
        else
        {
            if (AirstrikeSpawner.TargetDead(Newtarget))
            {
                GetBestTarget();
            }
        }


        if (Newtarget != null)
        {
            // Speed climbs 10 units per second toward twice startSpeed. For example, startSpeed 20
            // reaches 40 after 2 seconds.
            if (startSpeed * 2 != Speed)
            {
                Speed = Mathf.MoveTowards(Speed, startSpeed * 2, Time.deltaTime * 10);
            }
            Vector3 fwd = Newtarget.position  - transform.position;
            targetRotation = Quaternion.LookRotation(fwd);
            // Slerping by deltaTime*RotationSpeed covers a fraction of the remaining angle each
            // frame, so turns are eased rather than made at a fixed rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
        }
        else
        {
            SelfDestruct();
        }

    }

    private void SetTarget(Transform currentTarget)
    {
        Newtarget = currentTarget;
    }
    protected void GetBestTarget()
    {

        // The first attempt passes the player transform and 50 to FindClosedTarget. Each later
        // fallback runs only while Newtarget is still null.
        Newtarget = AirstrikeSpawner.FindClosedTarget(player, 50);
        //Try an look for a target ahead of time
        if (Newtarget == null)
        {
            //Create the target
            EventManager.RequestTarget(SetTarget);
        }

        //Set up a random target if we did not find one
        if (Newtarget == null)
        {
            //No target so find a random enemy
            Newtarget = EventManager.RequestRandomEnemy(transform);
        }
    }

    protected override void SelfDestruct()
    {
        // Clears the target, motion and rotation state and restores Speed before the base
        // teardown.
        Newtarget = null;
        Rigidbody.velocity = Vector3.zero;
        Rigidbody.angularVelocity = Vector3.zero;
        targetRotation = Quaternion.identity;
        Speed = startSpeed;
        base.SelfDestruct();
    }
}
