// Stand-in for UnityEngine's ParticleSystem: play state over scaled time (duration, loop, particle lifetime) and collision events; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float _duration = 5f, _lifetime = 5f, _rateOverDistance;
        bool _loop = true, _playOnAwake = true;
        [NonSerialized] float? _emitStart, _emitStop, _pausedAt;
        [NonSerialized] float _pausedFor;
        readonly List<ParticleCollisionEvent> _collisions = new List<ParticleCollisionEvent>();

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Module structs write through to their system, as Unity's do.
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
            public bool playOnAwake { get => _ps._playOnAwake; set => _ps._playOnAwake = value; }
            public MinMaxCurve startLifetime { get => _ps._lifetime; set => _ps._lifetime = value.constant; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            /// <summary>
            /// The rate is only stored and read back here and never affects emission, play state or
            /// `IsAlive`, unlike Unity, where a nonzero rate over distance emits particles as the
            /// system moves.
            /// </summary>
            public MinMaxCurve rateOverDistance { get => _ps._rateOverDistance; set => _ps._rateOverDistance = value.constant; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        float Now => (_pausedAt ?? Time.time) - _pausedFor;
        float EmitEnd => _emitStop ?? (_loop ? float.PositiveInfinity : _emitStart.Value + _duration);
        bool Emitting => _emitStart.HasValue && Now < EmitEnd;
        bool Alive => _emitStart.HasValue && Now < EmitEnd + _lifetime;

        public bool isPlaying => Alive && _pausedAt == null;
        public bool isStopped => !Alive && _pausedAt == null;

        ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public bool IsAlive(bool withChildren = true) => Array.Exists(Family(withChildren), p => p.Alive);

        public void Play(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
            {
                p.Resume();
                if (!p.Emitting) { p._emitStart = p.Now; p._emitStop = null; }
            }
        }

        // Stops emitting; the particles already out live on for their lifetime.
        public void Stop(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
            {
                p.Resume();
                if (p.Emitting) p._emitStop = p.Now;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
                if (p.Alive && p._pausedAt == null) p._pausedAt = Time.time;
        }

        void Resume()
        {
            if (_pausedAt.HasValue) _pausedFor += Time.time - _pausedAt.Value;
            _pausedAt = null;
        }

        void OnEnable() { if (_playOnAwake) Play(false); }

        void OnDisable() { _emitStart = _emitStop = _pausedAt = null; }

        // Not Unity API: the host or a test reports that a particle hit `other` at `intersection`;
        // OnParticleCollision goes to both objects, as in Unity.
        public void Collide(GameObject other, Vector3 intersection)
        {
            _collisions.Add(new ParticleCollisionEvent { colliderObject = other, intersection = intersection });
            gameObject.SendMessage("OnParticleCollision", other);
            other.SendMessage("OnParticleCollision", gameObject);
            _collisions.Clear();
        }

        internal int CollisionCount => _collisions.Count;

        internal int CopyCollisions(GameObject go, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            events.AddRange(_collisions.FindAll(e => e.colliderObject == go));
            return events.Count;
        }
    }

    public struct ParticleCollisionEvent
    {
        internal GameObject colliderObject;
        public Vector3 intersection { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetSafeCollisionEventSize(this ParticleSystem ps) => ps.CollisionCount;
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> events) => ps.CopyCollisions(go, events);
    }
}
