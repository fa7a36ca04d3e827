/*
 * Contract for a handler of effects: play, optionally at a position and rotation, pause, stop, and
 * report how many are alive.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
    public interface IEffectHandler
    {
        bool IsPlaying { get; }
        int CountAlive { get; }
        void Play();
        void Play(Vector3 position);
        void Play(Vector3 position, Quaternion rotation);
        void Pause();
        void Stop();
    }
}
