/*
 * Item side of pooling. The pool activates and deactivates the item through Enable and Disable,
 * clears its pool link through ResetState, and can mark it automatic with a reference to the pool.
 * When the item's work is done, Ready marks it not enabled, pushes it back to its pool if it is
 * automatic and has a pool, and then raises OnReady.
 */
using WelbeVel.Pool.Api;
using UnityEngine;
using System;

namespace WelbeVel.Pool.Impl
{
    public class PoolableItem : MonoBehaviour, IPoolableItem
    {
        protected IPool _pool;

        protected bool _isAutomatic = false;
        protected bool _isEnabled = false;
        protected bool _isAlive   = false;

        public GameObject GameObject
        {
            get
            {
                return this.gameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                return this.transform;
            }
        }

        public bool IsAlive
        {
            get
            {
                return _isAlive;
            }
        }

        public IPool Pool
        {
            get
            {
                return _pool;
            }
        }

        public bool IsAutomatic
        {
            get
            {
                return _isAutomatic;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
        }

        public event Action OnReady;

        public virtual void SetAutomaticState(bool state, IPool pool)
        {
            _isAutomatic = state;
            _pool = pool;
        }

        /// <summary>
        /// Leaves _isAutomatic as it was, but with no pool set, Ready no longer pushes the item.
        /// </summary>
        public virtual void ResetState()
        {
            _pool = null;
        }

        public virtual void Enable()
        {
            this.gameObject.SetActive(true);

            _isEnabled = true;
        }

        /// <summary>
        /// Unlike Enable, this leaves _isEnabled unchanged; Ready clears it.
        /// </summary>
        public virtual void Disable()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Ready()
        {
            _isEnabled = false;

            if (_isAutomatic && _pool != null)
            {
                // Push resets the item and clears _pool, so a second Ready call does not push it
                // again.
                _pool.Push(this);
            }

            // Listeners run after the item has gone back to the pool.
            if(OnReady != null)
            {
                OnReady();
            }
        }
    }
}
