/*
 * Maps car effect kinds to integer IDs in the EffectsHandler base collection and forwards play,
 * pause, stop and queries to it. Instantiation registers each assigned collision handler under its
 * enum value and each exhaust smoke handler under its own ID. ExhaustSmoke acts as a group: Play,
 * Pause and Stop on it reach every exhaust entry, while GetCountAlive and IsPlaying pass only its
 * bare ID.
 */
using UnityEngine;

public class CarEffects : EffectsHandler
{
    public enum EffectType
    {
        CollisionHit = 0,
        CollisionCriticalHit,
        CollisionLooping,
        ExhaustSmoke
    }

    /// <summary>
    /// Offsets exhaust IDs past the enum values, which run from 0 to 3.
    /// </summary>
    private const int BaseExhaustID = 10;

    [SerializeField]
    protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionHit;

    [SerializeField]
    protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionCriticalHit;

    [SerializeField]
    protected WelbeVel.Effects.Impl.EffectHandlerBase _collisionLooping;

    [SerializeField]
    protected WelbeVel.Effects.Impl.EffectHandlerBase[] _exhaustSmokes;

    public WelbeVel.Effects.Impl.EffectHandlerBase CollisionHit
    {
        get { return _collisionHit; }
    }

    public WelbeVel.Effects.Impl.EffectHandlerBase CollisionCriticalHit
    {
        get { return _collisionCriticalHit; }
    }

    public WelbeVel.Effects.Impl.EffectHandlerBase CollisionLooping
    {
        get { return _collisionLooping; }
    }

    public WelbeVel.Effects.Impl.EffectHandlerBase[] ExhaustSmokes
    {
        get { return _exhaustSmokes; }
    }

    /// <summary>
    /// Asks the base collection how many instances registered under this effect's ID are alive.
    /// </summary>
    public int GetCountAlive(EffectType effectType)
    {
        return _collection.CountAlive(GetID(effectType));
    }

    public bool IsPlaying(EffectType effectType)
    {
        return IsPlaying(GetID(effectType));
    }

    public void Play(EffectType effectType)
    {
        // Plays every exhaust handler in turn, each under its own ID.
        if (effectType == EffectType.ExhaustSmoke)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Play(GetExhaustSmokeID(i));
            }
        }
        else
        {
            Play(GetID(effectType));
        }
    }

    /// <summary>
    /// Same grouping as Play, with each exhaust entry placed at the given position.
    /// </summary>
    public void Play(EffectType effectType, Vector3 position)
    {
        if (effectType == EffectType.ExhaustSmoke)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Play(GetExhaustSmokeID(i), position);
            }
        }
        else
        {
            Play(GetID(effectType), position);
        }
    }

    /// <summary>
    /// Same grouping again, with a position and a rotation passed to each exhaust entry.
    /// </summary>
    public void Play(EffectType effectType, Vector3 position, Quaternion rotation)
    {
        if (effectType == EffectType.ExhaustSmoke)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Play(GetExhaustSmokeID(i), position, rotation);
            }
        }
        else
        {
            Play(GetID(effectType), position, rotation);
        }
    }

    public void Pause(EffectType effectType)
    {
        if (effectType == EffectType.ExhaustSmoke)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Pause(GetExhaustSmokeID(i));
            }
        }
        else
        {
            Pause(GetID(effectType));
        }
    }

    public void Stop(EffectType effectType)
    {
        if (effectType == EffectType.ExhaustSmoke)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Stop(GetExhaustSmokeID(i));
            }
        }
        else
        {
            Stop(GetID(effectType));
        }
    }

    /// <summary>
    /// Single collision handlers left unassigned in the inspector are skipped, so their IDs stay
    /// unregistered.
    /// </summary>
    protected override void Instantiation()
    {
        if (_collisionHit != null)
            Add(GetID(EffectType.CollisionHit), _collisionHit);

        if (_collisionCriticalHit != null)
            Add(GetID(EffectType.CollisionCriticalHit), _collisionCriticalHit);

        if (_collisionLooping != null)
            Add(GetID(EffectType.CollisionLooping), _collisionLooping);

        if (_exhaustSmokes != null)
        {
            for (int i = 0; i < _exhaustSmokes.Length; i++)
            {
                Add(GetExhaustSmokeID(i), _exhaustSmokes[i]);
            }
        }
    }

    /// <summary>
    /// Enum arithmetic: ExhaustSmoke (3) + 10 + i, so exhaust 0 gets ID 13 and exhaust 1 gets ID
    /// 14, clear of the collision IDs.
    /// </summary>
    protected int GetExhaustSmokeID(int i)
    {
        return GetID(EffectType.ExhaustSmoke + (BaseExhaustID + i));
    }

    /// <summary>
    /// Casts an ID straight back to the enum; exhaust IDs 13 and up give values outside the named
    /// members.
    /// </summary>
    protected EffectType GetEffectType(int id)
    {
        return (EffectType)id;
    }

    protected int GetID(EffectType effectType)
    {
        return (int)effectType;
    }
}
