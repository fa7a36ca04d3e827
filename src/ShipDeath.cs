/*
 * Sinks a ship when Death calls DoDeath. StartSinking picks a random roll side and fore/aft tilt,
 * and then each Update rolls the object toward ±180 degrees, lowers it and checks its depth.
 * Sinking starts only once, and later calls only reset complete. ShipSize from the root Ship,
 * looked up a frame after start, scales the descent after the roll threshold. It also sets the
 * depth at which isSubmerged is raised and Complete is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipDeath : Death {

    public float SinkSpeed = 1;
    [HideInInspector]
    public bool isSubmerged;
    float rotationSpeed = 5f;
    float currentForwardBank = 10;
    float desiredSideBank = -170;
    float currentSideBank;
    bool rotate = true;
    Transform Ship;
    bool startSink;
    float sinkWhenReachedRotation;
    float shipYside;
    float shipYfrontandBack;
    int SinkOnSide;
    int SinkForwardsOrBackwards;
    float sinkSide;
    float startY;
    bool complete;
    Ship shipRoot;
    float shipSize;

    IEnumerator Start()
    {

        yield return null; //Wait for root ship to be set

        // To get Ship script on the root
        if(shipRoot == null) shipRoot = transform.root.GetComponent<Ship>();
    }

    void Update()
    {
        if (startSink)
        {
            SinkSides();
            CheckShipDepth();
        }
    }

    protected override void DoDeath()
    {
        StartSinking();
    }

    public void StartSinking()
    {
        complete = false;
        if (!startSink)
        {
            Ship = transform;
            SinkShip();
        }
    }

    void SinkShip()
    {
        // Integer Random.Range excludes its maximum, so SinkOnSide is 1 or 2 (a roll toward -180
        // or 180) and SinkForwardsOrBackwards is 0, 1 or 2 (no tilt, or a tilt one way or the
        // other).
        SinkOnSide = Random.Range(1, 3);
        SinkForwardsOrBackwards = Random.Range(0, 3);
        switch (SinkOnSide)
        {
            case 1:
                desiredSideBank = -180;
                if (SinkForwardsOrBackwards != 0)
                {
                    // With a tilt, the roll threshold is 80..109 degrees and the roll speed 5..10
                    // degrees per second; without one, they are 100..129 and 5..7.
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);
                    if (SinkForwardsOrBackwards == 1)
                    {
                        sinkSide = -.2f;
                    }
                    else
                    {
                        sinkSide = .2f;
                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;
                break;
            case 2:
                desiredSideBank = 180;
                if (SinkForwardsOrBackwards != 0)
                {
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);
                    if (SinkForwardsOrBackwards == 1)
                    {
                        sinkSide = -.2f;
                    }
                    else
                    {
                        sinkSide = .2f;
                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;
                break;
        }
        Vector3 myShipPos = Ship.position;
        // The height at death is the reference point for CheckShipDepth.
        startY = myShipPos.y;
    }

    void SinkSides()
    {
        if (Ship == null || shipRoot == null) //Since it's async, root will get destroyed before these method ends and throws error
        {
            return;
        }
        float shipYfront = 0;
        float z = Ship.localEulerAngles.z;
        // Unity reports angles as 0..360; mapping values above 180 to negative ones (270 becomes
        // -90) lets the threshold tests compare a signed roll.
        z = (z > 180) ? z - 360 : z;
        // Both sides roll toward desiredSideBank at rotationSpeed degrees per second until the
        // threshold below stops rotation.
        if (rotate)
        {
            if (SinkOnSide == 1)
            {
                if (desiredSideBank != currentSideBank)
                {
                    currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
                }
            }
            if (SinkOnSide == 2)
            {
                if (desiredSideBank != currentSideBank)
                {
                    currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
                }
            }
        }
        if (rotate)
        {
            if (SinkForwardsOrBackwards != 0)
            {
                // This is a per-frame pitch step whose sign comes from sinkSide. For example,
                // sinkSide -0.2 with rotationSpeed 10 gives -0.2 * dt, and times
                // currentForwardBank 10 that raises pitch by 2 degrees per second.
                shipYfront = ((sinkSide * rotationSpeed / 10f) * Time.deltaTime);
                // This extra descent is SinkSpeed/5 per second; it is only assigned here, so it
                // keeps its last value after rotation stops.
                shipYfrontandBack = Time.deltaTime * SinkSpeed / 5;
            }
        }
        // Rotation stops for good once the signed roll passes the threshold; for example, side 1
        // with threshold 90 stops when z drops below -90. After that the descent uses ShipSize/20
        // per unit of SinkSpeed instead of 1/20, so larger ships sink faster.
        if (SinkOnSide == 1 && z < (-sinkWhenReachedRotation) && z < 0 || SinkOnSide == 2 && z > sinkWhenReachedRotation)
        {
            rotate = false;
            shipYside = Time.deltaTime * SinkSpeed * (shipRoot.ShipSize / 20);
            if (SinkForwardsOrBackwards == 1)
            {
                sinkSide = -.3f;
            }
            else if (SinkForwardsOrBackwards == 2)
            {
                sinkSide = .3f;
            }
        }
        else
        {
            shipYside = Time.deltaTime * SinkSpeed / 20;
        }
        // Every frame y drops by both descent terms, pitch changes by the tilt step and roll is
        // set to currentSideBank.
        Ship.position = new Vector3(Ship.position.x, (Ship.position.y - shipYside) - shipYfrontandBack, Ship.position.z);
        Ship.localEulerAngles = new Vector3(transform.localEulerAngles.x - shipYfront * currentForwardBank, transform.localEulerAngles.y, currentSideBank);
    }

    void CheckShipDepth()
    {
        if (Ship == null || shipRoot == null) //Since it's async, the Ship will get destroyed before this method ends and throws null refernece exception
        {
            return;
        }

        shipSize = shipRoot.ShipSize;
        // A ShipSize of 0 means SetShipSize was never called, so 100 is used in its place.
        if (shipSize == 0) //If ship does not have shipSize code return
        {
            shipSize = 100;
        }
        
        //Summons an event for the ship parts controller which pops those child objects if submerged
        if (!isSubmerged)
        {
            // The ship counts as submerged once it is 1.2 × shipSize below its start height
            // (shipSize 10 means 12 units down), and isSubmerged stops Complete from firing again.
            if (Ship.position.y < startY + (-shipSize + (-shipSize) / 5))
            {
                isSubmerged = true;
                Complete();
            }
        }
    }
}
