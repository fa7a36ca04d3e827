/*
 * A MonoBehaviour pool that keeps idle IPoolableItem objects in a first-in, first-out queue.
 * Instantiation destroys any earlier queue, records the settings and fills the queue by creating
 * items through ReturnNewItem and passing each to Push, which resets and deactivates it. Pop takes
 * the oldest idle item, can mark it automatic so it returns itself when ready, and activates it. A
 * resizable pool grows by one item when it is empty. Items are parented under the pool when
 * configured, and Clean destroys only the items in the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public class ComponentPool : PoolBase
    {
        public const int DefaultCapacity = 2;
        public const bool DefaultDebugState = true;
        public const bool DefaultUsePoolAsParent = true;

        /// <summary>
        /// Holds idle items only, and a popped item is not tracked again until it is pushed back.
        /// </summary>
        private Queue<IPoolableItem> _queue;
        /// <summary>
        /// Number of items created, including items added by Pop when the pool grows.
        /// </summary>
        private int _capacity;
        private bool _resizable;
        private bool _usePoolAsParent;

        /// <summary>
        /// When null, items are created as bare GameObjects that carry a PoolableItem.
        /// </summary>
        private IPoolableItem _prefab;

        public override int Count
        {
            get
            {
                if (_queue == null)
                {
                    return 0;
                }

                return _queue.Count;
            }
        }

        /// <summary>
        /// Counts only idle items in the queue whose IsAlive flag is set, and popped items are not
        /// included.
        /// </summary>
        public override int AliveCount
        {
            get
            {
                int aliveCount = 0;

                if (_queue != null)
                {
                    foreach (IPoolableItem item in _queue)
                    {
                        if (item.IsAlive)
                        {
                            aliveCount++;
                        }
                    }

                    return aliveCount;
                }
                else
                {
                    return aliveCount;
                }
            }
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable)
        {
            // Both shorter overloads parent new items under the pool.
            Instantiation(prefab, capacity, resizable, usePoolAsParent: true, DefaultDebugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState)
        {
            Instantiation(prefab, capacity, resizable, usePoolAsParent: true, debugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState)
        {
            // Running Instantiation again destroys the idle items of the earlier setup first, and
            // items that are still popped are left alone.
            if (_queue != null)
            {
                Clean();
            }

            _prefab = prefab;

            _queue = new Queue<IPoolableItem>();
            _resizable = resizable;
            _capacity = capacity;
            _usePoolAsParent = usePoolAsParent;

            // Set before the checks below so their messages follow the requested debug state.
            SetDebug(debugState);

            if (prefab == null)
            {
                DebugLog("Prefab can't be null, will be handled by instantiated a empty gameobject with a PoolableItem script on it");
            }

            // For example, a capacity of 0 or -3 becomes 2 items.
            if (_capacity <= 0)
            {
                _capacity = DefaultCapacity;
                DebugLog("Capacity is lower or equal then 0, so it's set to the default value of " + DefaultCapacity);
            }

            // Each new item goes through Push so it starts reset and inactive.
            for (int i = 0; i < _capacity; i++)
            {
                Push(ReturnNewItem());
            }
        }

        public override IPoolableItem Pop()
        {
            return Pop(false);
        }

        public override IPoolableItem Pop(bool handleAutomatic)
        {
            IPoolableItem item = null;

            // Growth happens only when the queue is empty: a resizable pool of 2 with both items
            // popped creates a third item on the next Pop, and the capacity becomes 3.
            if (_resizable && Count <= 0)
            {
                Push(ReturnNewItem());
                _capacity++;
            }

            // An empty pool that is not resizable skips this block and reaches the fallback below.
            if (Count > 0)
            {
                item = _queue.Dequeue();
                if (handleAutomatic)
                {
                    // Lets the item's Ready call push it back into this pool.
                    item.SetAutomaticState(true, pool: this);
                }
                item.Enable();
            }

            // When the pool is empty and not resizable, this returns a new bare object with a
            // PoolableItem that is not queued, parented or reset. Either way the result is not
            // null.
            return item ?? HandleNullPrefab();
        }

        public override IPoolableItem Pop(Vector3 position)
        {
            return Pop(position, false);
        }

        public override IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            IPoolableItem item = Pop(handleAutomatic);

            // Relies on Pop(handleAutomatic) never returning null.
            item.Transform.position = position;

            return item;
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return Pop(position, rotation, false);
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            IPoolableItem item = Pop(handleAutomatic);

            item.Transform.position = position;
            item.Transform.rotation = rotation;

            return item;
        }

        /// <summary>
        /// There is no duplicate check, so pushing an item that is already queued enqueues it
        /// twice. ResetState clears the item's pool link, so an automatic item must be popped with
        /// handleAutomatic again before it can return itself.
        /// </summary>
        public override void Push(IPoolableItem item)
        {
            item.ResetState();
            item.Disable();

            // Requires Instantiation to have run, because the queue is created there.
            _queue.Enqueue(item);
        }

        /// <summary>
        /// Clones the prefab's GameObject and looks up its IPoolableItem component, and the caller
        /// decides whether to enqueue the result.
        /// </summary>
        protected override IPoolableItem ReturnNewItem()
        {
            //Handle null prefab
            IPoolableItem item = _prefab == null
                ? HandleNullPrefab()
                : Instantiate(_prefab.GameObject).GetComponent<IPoolableItem>();

            // Groups pooled objects under the pool's transform, so destroying the pool object also
            // destroys them as its children.
            if (_usePoolAsParent)
            {
                item.Transform.SetParent(transform);
            }

            return item;
        }

        protected override void Clean()
        {
            if (_queue == null)
            {
                return;
            }

            // Only idle items are destroyed, and items that are currently popped keep existing.
            foreach (IPoolableItem item in _queue)
            {
                Destroy(item.GameObject);
            }

            // Capacity is not reset here, because Instantiation sets it again.
            _queue.Clear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
