/*
 * Holds the settings for one feedback effect, built by chaining set and add calls that each change
 * one field and return the same instance. A chain might read new
 * FeedBackInfo().setType(FeedBackType.Gold).setAmount(500).setCurveRight(). Consumers read the
 * values through get-only properties, and the three callback properties expose multicast delegates
 * that collect every callback added. Nothing is validated: zero, negative integers and the default
 * type None pass through unchanged.
 */
using System;
using UnityEngine;

public class FeedBackInfo
{
    /// <summary>
    /// None is the enum's zero value, so type holds None until setType is called.
    /// </summary>
    public enum FeedBackType
    {
        None,
        Cash,
        Gold
    }

    private FeedBackType type;
    /// <summary>
    /// Unsigned, so the amount can never be negative.
    /// </summary>
    private ulong amount;
    private Vector3 startPosition = Vector3.zero;
    private int spread = 30;
    private int speed = 150;
    private bool limitFeedback;
    private int limitAmount;

    private float timeBetweenDeploy = 0.005f;

    private int curveDirection = -1; // If -1 curve left, if 1 curve right
    /// <summary>
    /// Holds only the magnitude; the getter applies curveDirection, so the sign is decided when the
    /// value is read.
    /// </summary>
    private int curveOffsetX = 200;
    private int curveOffsetY;

    /// <summary>
    /// These stay null until a callback is added, so consumers must null-check before invoking.
    /// </summary>
    private System.Action _OnDeploy;
    private System.Action<GameObject> _OnTravel;
    private System.Action<FeedBackObject> _OnArrive;

    public Vector3 StartPosition {
        get {
            return startPosition;
        }
    }

    public FeedBackType Type {
        get {
            return type;
        }
    }

    public ulong Amount {
        get {
            return amount;
        }
    }

    public int Spread {
        get {
            return spread;
        }
    }

    public int Speed {
        get {
            return speed;
        }
    }

    public bool LimitFeedback {
        get {
            return limitFeedback;
        }
    }

    public int LimitAmount {
        get {
            return limitAmount;
        }
    }

    public float TimeBetweenDeploy {
        get {
            return timeBetweenDeploy;
        }
    }

    public int CurveOffsetX {
        get {
            // Default 200 × -1 = -200; after setCurveRight it is 200; setCurveOffsetX(-50) with a
            // right curve gives -50, because the stored sign is kept.
            return curveOffsetX * curveDirection;
        }
    }

    public int CurveOffsetY {
        get {
            return curveOffsetY;
        }
    }

    public System.Action OnDeploy {
        get {
            return _OnDeploy;
        }
    }

    public System.Action<GameObject> OnTravel {
        get {
            return _OnTravel;
        }
    }

    public System.Action<FeedBackObject> OnArrive {
        get {
            return _OnArrive;
        }
    }

    /// <summary>
    /// Every setter returns this, so calls chain and the order of setters does not matter.
    /// </summary>
    public FeedBackInfo setStartPosition(Vector3 _startPosition) {
        startPosition = _startPosition;
        return this;
    }

    public FeedBackInfo setType(FeedBackType _type) {
        type = _type;
        return this;
    }

    public FeedBackInfo setAmount(ulong _amount) {
        amount = _amount;
        return this;
    }

    public FeedBackInfo setSpread(int _spread) {
        spread = _spread;
        return this;
    }

    public FeedBackInfo setSpeed(int _speed) {
        speed = _speed;
        return this;
    }

    public FeedBackInfo setLimitFeedback(bool _limitFeedback) {
        limitFeedback = _limitFeedback;
        return this;
    }

    public FeedBackInfo setLimitAmount(int _limitAmount) {
        limitAmount = _limitAmount;
        return this;
    }

    public FeedBackInfo setTimeBetweenDeploy(float _timeBetweenDeploy) {
        timeBetweenDeploy = _timeBetweenDeploy;
        return this;
    }

    public FeedBackInfo setCurveLeft() {
        // Only flips the sign applied in CurveOffsetX, so it can be called before or after
        // setCurveOffsetX with the same result.
        curveDirection = -1;
        return this;
    }

    public FeedBackInfo setCurveRight() {
        curveDirection = 1;
        return this;
    }

    public FeedBackInfo setCurveOffsetX(int _curveOffsetX) {
        curveOffsetX = _curveOffsetX;
        return this;
    }

    public FeedBackInfo setCurveOffsetY(int _curveOffsetY) {
        curveOffsetY = _curveOffsetY;
        return this;
    }

    public FeedBackInfo addOnDeployCallback(System.Action callback) { // Callback after all Feedback has deployed
        // Adding the same method twice makes it run twice; no remove method exists, so callbacks
        // stay for this instance's lifetime.
        _OnDeploy += callback;
        return this;
    }

    public FeedBackInfo addOnTravelCallback(System.Action<GameObject> callback) { // Callback when each FeedBackObject starts travelling
        _OnTravel += callback;
        return this;
    }

    public FeedBackInfo addOnArriveCallback(System.Action<FeedBackObject> callback) { // Callback when each FeedBackObject arives
        _OnArrive += callback;
        return this;
    }
}
