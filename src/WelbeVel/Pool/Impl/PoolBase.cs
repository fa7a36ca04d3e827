/*
 * Abstract MonoBehaviour base for pools. It declares the Instantiation, Pop, Push, ReturnNewItem
 * and Clean operations that a concrete pool fills in. It also provides debug logging, a fallback
 * item for a missing prefab, and UnityEvents that can be assigned in the Inspector, each with a
 * protected raiser. When the pool's GameObject is destroyed, OnDestroy runs Clean. The position
 * overloads of Pop return null here, so a subclass must override them to place items.
 */
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public abstract class PoolBase : MonoBehaviour, IPool
    {
        /// <summary>
        /// Each event is raised only through its protected method below, which skips a null field.
        /// </summary>
        public OnInstantiatedEvent OnInstantiatedEvent;
        public OnCleanedEvent      OnCleanedEvent;
        public OnPoppedEvent       OnPoppedEvent;
        public OnPushedEvent       OnPushedEvent;

        public OnDebugStateChangedEvent OnDebugStateChangedEvent;

        /// <summary>
        /// Controls DebugLog, and only SetDebug changes it.
        /// </summary>
        protected bool _isDebugging = false;

        public abstract int Count { get; }
        public abstract int AliveCount { get; }

        /// <summary>
        /// Raises the debug-state event on every call, even when the state does not change.
        /// </summary>
        public void SetDebug(bool debugState)
        {
            _isDebugging = debugState;

            DebugStateChanged(_isDebugging);
        }

        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState);

        public abstract IPoolableItem Pop();
        public abstract IPoolableItem Pop(bool handleAutomatic);

        /// <summary>
        /// The base position overloads return null, and ComponentPool overrides all four.
        /// </summary>
        public virtual IPoolableItem Pop(Vector3 position)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return null;
        }

        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            return null;
        }

        public abstract void Push(IPoolableItem item);

        protected abstract IPoolableItem ReturnNewItem();
        protected abstract void Clean();

        protected void DebugLog(string message)
        {
            if (_isDebugging)
            {
                // Rich-text tags show the pool, formatted through its ToString, in green and the
                // message in bold in the Unity console.
                Debug.Log(string.Format("<color=green>{0}</color> - <b>{1}</b>", this, message));
            }
        }

        protected IPoolableItem HandleNullPrefab()
        {
            // Creates a new GameObject in the scene root with a PoolableItem, used in place of a
            // prefab clone.
            return new GameObject().AddComponent<PoolableItem>();
        }

        /// <summary>
        /// A subclass that overrides this must call the base so that Clean still runs.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Clean();
        }

        #region Event rasies

        protected virtual void Instantiated()
        {
            if (OnInstantiatedEvent != null)
            {
                OnInstantiatedEvent.Invoke();
            }
        }

        protected virtual void Cleaned()
        {
            if (OnCleanedEvent != null)
            {
                OnCleanedEvent.Invoke();
            }
        }

        protected virtual void Popped(IPoolableItem poolableItem)
        {
            if (OnPoppedEvent != null)
            {
                OnPoppedEvent.Invoke(poolableItem);
            }
        }

        protected virtual void Pushed(IPoolableItem poolableItem)
        {
            if (OnPushedEvent != null)
            {
                OnPushedEvent.Invoke(poolableItem);
            }
        }

        protected virtual void DebugStateChanged(bool state)
        {
            if (OnDebugStateChangedEvent != null)
            {
                OnDebugStateChangedEvent.Invoke(state);
            }
        }

        #endregion
    }
}
