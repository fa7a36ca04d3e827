/*
 * Animates tank tracks and wheels from a VehicleController's speed and steering. Each frame it
 * advances a texture offset per track and spins the wheel transforms under each track by a
 * matching amount. Nothing happens until Initialize finds a ShipInfo with at least two track
 * renderers; the first becomes the left track and the second the right, and the scroll and
 * rotation speeds come from the same ShipInfo. Turning while moving slows the inner track by
 * CompensationSpeed, and turning in place runs the two tracks in opposite directions.
 */
using UnityEngine;
using BRIDAVEX;

public class TrackMovement : MonoBehaviour
{
    public Renderer LeftTrack;
    private Transform[] LeftWheels;
    public Renderer RightTrack;
    private Transform[] RightWheels;
    public float ScrollSpeed = 1.0f;
    public float RotationSpeed = 700f;
    public float CompensationSpeed = 0.5f;
    private float leftOffset = 0;
    private float rightOffset = 0;
    private float OnSpotTurnSpeed = 0.15f;
    private VehicleController controller;

    private bool initialized;

    public void Initialize()
    {
        controller = GetComponent<VehicleController>();

        ShipInfo _info = GetComponentInChildren<ShipInfo>();
        if (_info == null)
        {
            initialized = false;
            return;
        }

        // With fewer than two tracks, it returns before setting initialized, so Update stays idle.
        if (_info.Tracks.Length < 2)
        {
            return;
        }
        // Hookup info:
        LeftTrack = _info.Tracks[0];
        RightTrack = _info.Tracks[1];
        ScrollSpeed = _info.TrackScrollSpeed;
        RotationSpeed = _info.TrackRotationSpeed;

        initialized = true;

        // Each child of a track renderer is treated as a wheel and given a random starting angle
        // about its local X axis.
        if (LeftTrack.transform.childCount != 0)
        {
            LeftWheels = new Transform[LeftTrack.transform.childCount];
            for (int i = 0; i < LeftWheels.Length; i++)
            {
                LeftWheels[i] = LeftTrack.transform.GetChild(i);
                LeftWheels[i].Rotate(new Vector3(Random.Range(0, 360), 0, 0));
            }
        }

        if (RightTrack.transform.childCount != 0)
        {
            RightWheels = new Transform[RightTrack.transform.childCount];
            for (int i = 0; i < RightWheels.Length; i++)
            {
                RightWheels[i] = RightTrack.transform.GetChild(i);
                RightWheels[i].Rotate(new Vector3(Random.Range(0, 360), 0, 0));
            }
        }
    }

    void Update()
    {
        if (!initialized)
        {
            return;
        }

        if (controller.steerInput != 0)
        {
            // Below 0.2 in either direction, the tank counts as stationary and turns on the spot.
            bool onSpot = (Mathf.Abs(controller.speed) < 0.2f);

            if (controller.steerInput < 0)
            {
                if (onSpot)
                {
                    // On spot left
                    float _speed2 = ScrollSpeed * Time.deltaTime * OnSpotTurnSpeed;
                    // On-spot turns run at OnSpotTurnSpeed times the full scroll rate, whatever
                    // the actual speed. A left turn runs the left track backward and the right
                    // track forward.
                    leftOffset += _speed2;
                    rightOffset -= _speed2;

                    RotateWheels(LeftWheels, -1, _speed2);
                    RotateWheels(RightWheels, 1, _speed2);
                }
                else
                {

                    // Left
                    float percentSpeed1 = Mathf.InverseLerp(0, controller.maxSpeedForward, controller.speed);
                    // InverseLerp clamps to 0..1, so reversing while steering gives 0 and the
                    // tracks stop. For example, speed 5 of max 10, with ScrollSpeed 1 and 0.02 s
                    // frames, gives 0.01 per frame.
                    float _speed = ScrollSpeed * Time.deltaTime * percentSpeed1;
                    // In a left turn the left track is the inner one and moves at
                    // CompensationSpeed times the right track's rate, 0.5 by default.
                    leftOffset -= _speed * CompensationSpeed;
                    rightOffset -= _speed;
                    RotateWheels(LeftWheels, 1, _speed * CompensationSpeed);
                    RotateWheels(RightWheels, 1, _speed);
                }
            }
            else if (controller.steerInput > 0)
            {
                if (onSpot)
                {
                    // On spot right
                    float _speed2 = ScrollSpeed * Time.deltaTime * OnSpotTurnSpeed;
                    leftOffset -= _speed2;
                    rightOffset += _speed2;

                    RotateWheels(LeftWheels, 1, _speed2);
                    RotateWheels(RightWheels, -1, _speed2);
                }
                else
                {

                    // Right
                    float percentSpeed2 = Mathf.InverseLerp(0, controller.maxSpeedForward, controller.speed);
                    float _speed = ScrollSpeed * Time.deltaTime * percentSpeed2;
                    // In a right turn the right track is the inner one and gets the
                    // CompensationSpeed reduction.
                    leftOffset -= _speed;
                    rightOffset -= _speed * CompensationSpeed;

                    RotateWheels(LeftWheels, 1, _speed);
                    RotateWheels(RightWheels, 1, _speed * CompensationSpeed);
                }
            }
        }
        else if (controller.speed > 0)
        {
            // Forwards
            float percentSpeed = Mathf.InverseLerp(0, controller.maxSpeedForward, controller.speed);
            // Forward motion decreases the offsets, which sets the texture's forward scroll
            // direction.
            float _speed = ScrollSpeed * Time.deltaTime * percentSpeed;
            leftOffset -= _speed;
            RotateWheels(LeftWheels, 1, _speed);
            rightOffset -= _speed;
            RotateWheels(RightWheels, 1, _speed);

        }
        else
        {

            // Backwards.
            float percentSpeed = Mathf.InverseLerp(0, controller.maxSpeedReverse, Mathf.Abs(controller.speed));
            // A speed of exactly zero also lands here and gives no motion. Reverse speed is scaled
            // by maxSpeedReverse and negated, so the offsets grow.
            float _speed = (-1) * ScrollSpeed * Time.deltaTime * percentSpeed;
            leftOffset -= _speed;
            RotateWheels(LeftWheels, 1, _speed);
            rightOffset -= _speed;
            RotateWheels(RightWheels, 1, _speed);
        }

        // Offsets accumulate without wrapping. Renderer.material gives each track its own material
        // instance to write to.
        LeftTrack.material.mainTextureOffset = new Vector2(leftOffset, 0);
        RightTrack.material.mainTextureOffset = new Vector2(rightOffset, 0);

    }

    /// <summary>
    /// Rotates every wheel about its local X axis by speed × direction × RotationSpeed degrees; for
    /// example, 0.01 × 700 = 7 degrees. A null list, from a track without children, is skipped.
    /// </summary>
    void RotateWheels(Transform[] list, float direction, float speed)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                list[i].Rotate(new Vector3(speed * direction * RotationSpeed, 0, 0), Space.Self);
            }
        }
    }

}
