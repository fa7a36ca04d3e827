/*
 * Contract for a pooled object: its GameObject and Transform, alive state, a ready event, a pool
 * link, reset, enable and disable.
 */
using System;
using UnityEngine;

namespace WelbeVel.Pool.Api
{
    public interface IPoolableItem
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        bool IsAlive { get; }
        event Action OnReady;
        void SetAutomaticState(bool state, IPool pool);
        void ResetState();
        void Enable();
        void Disable();
    }
}
