/*
 * Moves an aircraft in an arcade style from FixedUpdate: command methods set a turn direction and
 * throttle, Turn swings a heading vector toward that side and rotates the transform toward it, and
 * the position advances by a clamped velocity built from the forward direction. HeadUp stops
 * heading-following and tweens the nose up.
 */
using UnityEngine;
using DG.Tweening;
public class AirCraftController : MonoBehaviour {

    public float MaxVelocity = 5f;
    public float BankingLimit = 12;
    public float BankingSpeed = 50;
    /// <summary>
    /// Reset to BankingSpeed by each turn command, then grows by 600 per second while the turn
    /// lasts.
    /// </summary>
    private float CurrentBankingSpeed = 50f;
    /// <summary>
    /// Starts above MaxThrottle; the first Accelerate or DeAccelerate call clamps it into range.
    /// </summary>
    public float Throttle=1;
    public float MaxThrottle=.7f;
    public float MinThrottle=.4f;
    public float Acceleration = 10;
    Vector3 heading;
    private float currentBanking;
    private Vector3 currentVelocity;
    private BankDirection currentDirection = BankDirection.None;
    private BankDirection LastDirection = BankDirection.None;
    bool headingUp = false;

    void Start () {
        heading = transform.forward;

    }

    private void FixedUpdate()
    {

        Turn(currentDirection);
        heading.Normalize();

        // Each step adds forward and scales by Throttle, so speed settles at Throttle / (1 -
        // Throttle): 0.4 gives 0.67, 0.7 gives 2.33, and a throttle of 1 grows by 1 a step up to
        // MaxVelocity. Position moves by the velocity each fixed step without time scaling.
        currentVelocity += transform.forward;
        currentVelocity *=Throttle;
        if (currentVelocity.sqrMagnitude > MaxVelocity * MaxVelocity)
        {
            currentVelocity.Normalize();
            currentVelocity *= MaxVelocity;
        }
        transform.position += currentVelocity;
    }

    private void Turn(BankDirection direction)
    {
        switch (direction)
        {
            case BankDirection.Left:
                CurrentBankingSpeed += Time.deltaTime * 600;
                currentBanking += -CurrentBankingSpeed * Time.deltaTime;
                // The heading gets the halfway blend of itself and a copy yawed by BankingSpeed
                // times the step time; FixedUpdate then renormalizes it.
                heading += Vector3.Slerp(Quaternion.Euler(0, -BankingSpeed * Time.deltaTime, 0) * heading, heading, .5f);
                break;

            case BankDirection.Right:
                CurrentBankingSpeed += Time.deltaTime * 600;
                currentBanking += CurrentBankingSpeed * Time.deltaTime;
                heading += Vector3.Slerp(Quaternion.Euler(0, BankingSpeed * Time.deltaTime, 0) * heading, heading, .5f);
                break;
        }
		
		if (!headingUp)
		{
			var newrotation = Quaternion.FromToRotation(transform.forward, heading) * transform.rotation;

			// Slerping from the target back toward the current rotation at 0.1 moves 90 percent of
			// the way each step.
			transform.rotation = Quaternion.Slerp(newrotation, transform.rotation, .1f);
		}
    }

    /// <summary>
    /// Clamps currentBanking to plus or minus BankingLimit: 20 gives 12, -15 gives -12.
    /// </summary>
    private void LimitBanking(out float v)
    {
        v = (currentBanking > BankingLimit) ? BankingLimit : currentBanking;
        v = (v < 0f - BankingLimit) ? 0f - BankingLimit : v;
    }

    private bool WithinTurnHeading()
    {
        return (Vector3.Angle(transform.forward, heading) < BankingLimit);
    }

    #region Commands
    public void TurnLeft()
    {
        CurrentBankingSpeed = BankingSpeed;
        LastDirection = currentDirection;
        currentDirection = BankDirection.Left;
    }
    public void TurnRight()
    {
        CurrentBankingSpeed = BankingSpeed;

        LastDirection = currentDirection;
        currentDirection = BankDirection.Right;
    }

    public void HeadForward()
    {
        LastDirection = currentDirection;
        currentDirection = BankDirection.None;
    }

    public void HeadUp()
    {
        headingUp = true;
        // headingUp stays set, so Turn stops rotating the transform; DOTween pitches the local
        // rotation up 45 degrees over 5 seconds.
        transform.DOLocalRotate(transform.localEulerAngles + new Vector3(-45, 0, 0), 5, RotateMode.FastBeyond360);
    }

    public void Accelerate()
    {       
        // Each call moves the throttle by Acceleration times the frame time, clamped with the
        // default limits to 0.4 through 0.7.
        Throttle = Mathf.Clamp(Throttle + (Acceleration * Time.deltaTime), MinThrottle, MaxThrottle);
    }
    public void DeAccelerate()
    {     
        Throttle = Mathf.Clamp(Throttle - (Acceleration*Time.deltaTime), MinThrottle, MaxThrottle);
    }
    #endregion

}
