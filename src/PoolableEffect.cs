/*
 * Pooled wrapper around a particle system that exposes play, pause and stop, optionally applied to
 * child systems too. It hands itself back through Ready once its particles have finished.
 */
using UnityEngine;
using WelbeVel.Effects.Api;
using WelbeVel.Pool.Impl;

public class PoolableEffect : PoolableItem, IEffect
{
    [SerializeField]
    private bool _withChildren;
    [SerializeField]
    private ParticleSystem _particleSystem;

    private void Awake()
    {
        GetParticleSystem();
    }

    private void OnEnable()
    {
        GetParticleSystem();
    }

    public void Pause()
    {
        if (_particleSystem != null)
            _particleSystem.Pause(_withChildren);
    }

    public void Play()
    {
        if (_particleSystem != null)
            _particleSystem.Play(_withChildren);
    }

    public void Stop()
    {
        if (_particleSystem != null)
            _particleSystem.Stop(_withChildren);
    }

    private void GetParticleSystem()
    {
        // The system is only searched for when none is assigned, so an inspector reference is kept
        // and Awake and OnEnable resolve it lazily.
        if (_particleSystem == null)
            _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    private void Update()
    {
        // While enabled, liveness is polled each frame; once the system, and its children when
        // _withChildren is set, has no live particles, Ready is called.
        if (_isEnabled && _particleSystem != null)
        {
            _isAlive = _particleSystem.IsAlive(_withChildren);

            if (_isAlive == false)
                Ready();
        }
    }

    public override void ResetState()
    {
        base.ResetState();
    }
}
