/*
 * Plays a pooled particle effect and keeps each popped instance, with its effect interface, in a
 * FIFO queue. Instantiation must run first, since it sets the id, creates the queue and fills the
 * pool. Each Play replays all queued instances and then pops and positions a new one. When an
 * instance reports ready, the head of the queue is unsubscribed and removed, and Pause, Stop and
 * the liveness queries walk that same queue.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Effects.Api;
using WelbeVel.Effects.Impl;
using WelbeVel.Pool.Api;
using WelbeVel.Pool.Impl;

public class PoolableEffectHandler : EffectHandlerBase
{
    public class Container
    {
        /// <summary>
        /// Pairs the pooled item, which raises OnReady, with its IEffect component, which may be
        /// null.
        /// </summary>
        public IPoolableItem PoolableItem;
        public IEffect Effect;
    }

    [SerializeField]
    private PoolBase _pool;
    [SerializeField]
    private PoolableEffect _prefab;
    [SerializeField]
    private int _capacity;
    [SerializeField]
    private bool _resizable;

    private Queue<Container> _queue;
    private bool _isPlaying;

    public override int ID
    {
        get
        {
            return _id;
        }
    }

    public override bool IsPlaying
    {
        get
        {
            var value = false;

            // Only the oldest queued instance is checked.
            if (_queue.Count > 0)
                value = _queue.Peek().Effect.IsAlive;

            return value;
        }
    }

    public override int CountAlive
    {
        get
        {
            // Returns 0 before Instantiation creates the queue.
            var count = 0;

            if (_queue != null)
            {
                foreach (var container in _queue)
                {
                    if (container.Effect.IsAlive)
                        ++count;
                }
      
                return count;
            }

            return count;
        }
    }

    public override void Instantiation(int id)
    {
        _id = id;
        _queue = new Queue<Container>();

        // The pool is filled with _capacity copies of the prefab, along with whether it may be
        // resized.
        _pool.Instantiation(_prefab, _capacity, _resizable);
    }

    public override void Play()
    {
        Play(Vector3.zero, Quaternion.identity);
    }

    public override void Play(Vector3 position)
    {
        Play(position, Quaternion.identity);
    }

    public override void Play(Vector3 position, Quaternion rotation)
    {
        // Every instance still queued is played again before the new one starts.
        if (_queue.Count > 0)
        {
            foreach (var container in _queue)
            {
                if (container.Effect != null)
                    container.Effect.Play();
            }
        }

        var newContainer = new Container();
        // The item is popped with true and subscribed to OnReady, so the queue shrinks when the
        // effect finishes.
        newContainer.PoolableItem = _pool.Pop(true);
        newContainer.PoolableItem.OnReady += Effect_OnReady;
        newContainer.Effect = newContainer.PoolableItem.GameObject.GetComponent<IEffect>();

        // Items without an IEffect are still queued but are not placed or played.
        if (newContainer.Effect != null)
        {
            newContainer.Effect.Transform.position = position;
            newContainer.Effect.Transform.rotation = rotation;
            newContainer.Effect.Play();
        }

        _queue.Enqueue(newContainer);
    }

    public override void Pause()
    {
        foreach (var container in _queue)
        {
            if (container.Effect != null)
                container.Effect.Pause();
        }
    }

    public override void Stop()
    {
        foreach (var container in _queue)
        {
            if (container.Effect != null)
                container.Effect.Stop();
        }
    }

    private void Effect_OnReady()
    {
        // Removes the oldest entry, which relies on instances finishing in the order they were
        // started.
        _queue.Peek().PoolableItem.OnReady -= Effect_OnReady;
        _queue.Dequeue();
    }
}
