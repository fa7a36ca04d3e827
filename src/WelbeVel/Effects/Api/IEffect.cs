/*
 * Contract for one effect with a transform, an alive state and play, pause and stop controls.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
    public interface IEffect
    {
        bool IsAlive { get; }
        Transform Transform { get; }
        void Play();
        void Pause();
        void Stop();
    }
}
