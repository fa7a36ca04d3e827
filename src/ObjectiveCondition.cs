/*
 * Base for mission objective conditions: Begin and Stop drive the active and complete flags, and
 * public actions let owners hook success and failure. Subclasses describe their on-screen lines
 * through GetConditionAmount, GetPrefixes and GetSuffix. They call ConditionChanged to notify the
 * one registered display callback with the index given at registration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class ObjectiveCondition
{
	public bool Active { get { return _active; } }
	public bool Complete { get { return _complete; } }

	public System.Action ConditionFail;
	public System.Action ConditionSuccess;
	public System.Action GlobalConditionSuccess;
	public System.Action GlobalConditionFail;
    public System.Action<int> OnConditionUpdated;

	protected bool _active;
	protected bool _complete;

    private int conditionIndex;

    public virtual void Awake()
	{
        // Drops any callback left from an earlier registration, so SetConditionUpdatedCallback
        // must be called after Awake.
        OnConditionUpdated = null;
    }

	public virtual void Begin()
	{
		_active = true;
	}

	public virtual void Stop()
	{
		_complete = true;
		_active = false;
	}

	public virtual void UpdateCondition()
	{
	}

    public virtual void SetConditionUpdatedCallback(System.Action<int> cb, int index)
    {
        conditionIndex = index;
        // Assignment replaces any earlier listener, so only the last registered display is
        // notified.
        OnConditionUpdated = cb;
    }

    protected virtual void ConditionChanged()
    {
        if (OnConditionUpdated != null)
        {
            OnConditionUpdated(conditionIndex);
        }
    }

	/// <summary>
	/// Conditions shown on screen must override these so that both lists hold at least
	/// GetConditionAmount entries.
	/// </summary>
	public virtual int GetConditionAmount() { return 1; }
	public virtual List<string> GetPrefixes() { return new List<string>(); }
	public virtual List<string> GetSuffix() { return new List<string>(); }
}
