/*
 * Moves one pooled UI icon along a bent path to a target point and credits its share of currency
 * when it gets there. init sets the target, the value and a randomly placed control point. Update
 * then advances the icon each frame until it is within 0.1 of the target on x and y. On arrival it
 * fires the arrive callbacks, adds its amount to the account, drops every callback added through
 * addCallbacks and calls Ready. Travel callbacks fire each frame while the icon is still moving.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pool.Api;
using WelbeVel.Pool.Impl;

//--------------------------------------------------------------------------------
public class FeedBackObject : PoolableItem
{
    //---- Save positions.
    Vector3 _endPosition;
    /// <summary>
    /// Control point the icon chases; it slides toward _endPosition each frame, which bends the
    /// path.
    /// </summary>
    Vector3 _curvePosition;
    Vector3 _curveMovePosition;
    Vector3 _tempStartPosition;
    /// <summary>
    /// Set by init and cleared on arrival; Update does nothing while it is false.
    /// </summary>
    bool _move;

    //---- Save info.
    FeedBackInfo.FeedBackType _currencyType;
    int _speed;
    ulong _amount;

    //---- Save components.
    RectTransform rectTransform;

    //---- Save callbacks.
    System.Action OnDeploy;
    System.Action<GameObject> OnTravel;
    System.Action<FeedBackObject> OnArrive;

    //---- Save callbacks for remove later.
    System.Action _SaveOnDeploy;
    /// <summary>
    /// These copies hold the same delegates as the live callbacks, so removeCallbacks can subtract
    /// exactly those before the icon is reused. Without them, callbacks from one burst would pile
    /// up on the next.
    /// </summary>
    System.Action<GameObject> _SaveOnTravel;
    System.Action<FeedBackObject> _SaveOnArrive;

    //--------------------------------------------------------------------------------
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    //--------------------------------------------------------------------------------
    void Update()
    {
        if (!_move)
            return;

        // A curve weight of 100 slows the direct pull toward the control point to one hundredth of
        // the speed.
        moveCurve(_speed, 100);

        Debug.DrawLine(transform.position, _endPosition, Color.green);

        // Vector2.Distance ignores z, so only x and y have to match.
        if (Vector2.Distance(rectTransform.position, _endPosition) < 0.1f)
        {
            if (OnArrive != null) // On Booster fly to UI.
            {
                OnArrive(GetComponent<FeedBackObject>());
            }

            addCurrency();

            _move = false;
            // Callbacks are removed before the travel check below, so the arrival frame raises no
            // travel callback.
            removeCallbacks();
            Ready();
        }

        if (OnTravel != null)
        {
            OnTravel(gameObject);
        }
    }

    //--------------------------------------------------------------------------------
    public void init(Vector3 posToMoveTo, FeedBackInfo.FeedBackType currencyData, int speed, ulong amount, int curveOffsetX, int curveOffsetY)
    {
        _move = true;
        _endPosition = posToMoveTo;
        _currencyType = currencyData;
        _speed = speed;
        _amount = amount;

        _tempStartPosition = transform.position;
        // The icon must already sit at its start point when init is called, because the control
        // point is built from its current position.
        _curvePosition = calculateCurvePosition(rectTransform.position, posToMoveTo, curveOffsetX, curveOffsetY);
    }

    public void addCallbacks(System.Action deploy, System.Action<GameObject> travel, System.Action<FeedBackObject> arrive)
    {
        //---- Deploy CallBack.
        if (deploy != null)
        {
            OnDeploy += deploy;
            _SaveOnDeploy += deploy;
        }

        //---- Travel CallBack.
        if (travel != null)
        {
            OnTravel += travel;
            _SaveOnTravel += travel;
        }

        //---- Arrive CallBack.
        if (arrive != null)
        {
            OnArrive += arrive;
            _SaveOnArrive += arrive;
        }
    }

    //------------------------------------
    private void removeCallbacks()
    {
        // Each saved delegate was built from the same additions in the same order, so subtracting
        // it removes the whole list and leaves the live callback null.
        OnDeploy -= _SaveOnDeploy;
        OnTravel -= _SaveOnTravel;
        OnArrive -= _SaveOnArrive;

        _SaveOnDeploy = null;
        _SaveOnTravel = null;
        _SaveOnArrive = null;
    }

    //------------------------------------
    private void addCurrency()
    {
        if (_currencyType == FeedBackInfo.FeedBackType.Cash)
        {
            // Adds the share given to init, cast to int.
            Account.Instance.SoftCurrency += (int)_amount;
        }
        else if (_currencyType == FeedBackInfo.FeedBackType.Gold)
        {
            Account.Instance.HardCurrency += (int)_amount;
        }
    }

    //------------------------------------
    private Vector3 calculateCurvePosition(Vector3 start, Vector3 end, float xOffset, float yOffset, float randomOffset = 0.5f)
    {
        // When the start is below the target, the control y lies within 0.5 of the midpoint and is
        // lowered by yOffset, with x at start.x + xOffset ± 0.5. For start y 0 and end y 10, y
        // falls in [4.5, 5.5] minus yOffset.
        if (start.y < end.y)
        {
            //--- Flip right left.
            float y1 = start.y + (end.y - start.y) / 2;
            float newOffset1 = UnityEngine.Random.Range(y1 - randomOffset, y1 + randomOffset);

            return new Vector3(UnityEngine.Random.Range(xOffset - randomOffset, xOffset + randomOffset) + start.x, newOffset1 - yOffset, 0);
        }
        else if (start.y >= end.y)
        {
            //--- Flip up down.
            float y2 = end.y + (start.y - end.y) / 2;
            float newOffset2 = UnityEngine.Random.Range(y2 - randomOffset, y2 + randomOffset);

            // When the start is at or above the target, y is the midpoint ± 0.5 raised by yOffset,
            // and x is start.x plus 2 ± 0.5 from getRandomLeftCurve.
            return new Vector3(getRandomLeftCurve(randomOffset) + start.x, newOffset2 + yOffset, 0);
        }

        return Vector3.zero;
    }

    //------------------------------------
    private void moveCurve(float speed, int curveWeight)
    {
        // First the icon creeps toward the control point at speed / curveWeight, then the control
        // point moves toward the target at full speed, then the icon moves from its creep point
        // toward the moved control point at full speed. With speed 500 and weight 100, the creep
        // is 5 units per second against 500.
        _curveMovePosition = Vector3.MoveTowards(rectTransform.position, _curvePosition, speed / curveWeight * Time.deltaTime);
        _curvePosition = Vector3.MoveTowards(_curvePosition, _endPosition, _speed * Time.deltaTime);
        rectTransform.position = Vector3.MoveTowards(_curveMovePosition, _curvePosition, _speed * Time.deltaTime);
    }

    //------------------------------------
    private float getRandomLeftCurve(float randomOffset)
    {
        // Gives a range of [1.5, 2.5] for the default offset of 0.5.
        return UnityEngine.Random.Range(2 - randomOffset, 2 + randomOffset);
    }

    //------------------------------------
    private float getRandomRightCurve(float randomOffset)
    {
        return -getRandomLeftCurve(randomOffset);
    }
}
