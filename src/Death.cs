/*
 * Stores a completion callback and runs a death sequence that calls it once at the end; subclasses
 * may override DoDeath and call Complete later.
 */
using System;
using UnityEngine;

public class Death : MonoBehaviour
{
    private Action callback;

    public void DoDeath(Action cb)
    {
        callback = cb;

        DoDeath();
    }

    protected virtual void DoDeath()
    {
        Complete();
    }

    protected virtual void Complete()
    {
        if (callback != null)
            callback();

        // Cleared after the call, so repeated Complete calls do not invoke it again.
        callback = null;
    }
}
