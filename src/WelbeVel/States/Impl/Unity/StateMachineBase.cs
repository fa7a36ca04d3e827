/*
 * MonoBehaviour version of the list-based state machine, so it can sit on a GameObject; it differs
 * from the plain version only in how SwitchState treats null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl.Unity
{
    public abstract class StateMachineBase : MonoBehaviour, IStateMachine
    {
        /// <summary>
        /// The field initializer creates the list when the component is constructed, before any
        /// Unity callback.
        /// </summary>
        protected List<IState> _states = new List<IState>();

        protected IState _currentState;

        public virtual void AddState(IState state)
        {
            _states.Add(state);
        }

        public virtual int Count()
        {
            return _states.Count;
        }

        public virtual IState[] GetAllStates()
        {
            return _states.ToArray();
        }

        public virtual IState GetCurrentState()
        {
            return _currentState;
        }

        public virtual IEnumerator<IState> GetEnumerator()
        {
            // Adding or removing states while enumerating makes the list enumerator throw.
            return _states.GetEnumerator();
        }

        public virtual IState GetState(int index)
        {
            // With 3 states, indices 0 to 2 are valid and 3 throws ArgumentOutOfRangeException.
            if (index < 0 || index > _states.Count - 1)
                throw new ArgumentOutOfRangeException("index");

            return _states[index];
        }

        public virtual void RemoveState(IState state)
        {
            _states.Remove(state);
        }

        public virtual void ExecuteCurrentState()
        {
            if (_currentState != null) _currentState.Execute();
        }

        public virtual void SwitchState(IState state)
        {
            // A null state still runs Exit on the current state, but _currentState keeps pointing
            // at it and no Enter follows.
            if (_currentState != null) _currentState.Exit();

            if (state != null)
            {
                _currentState = state;
                _currentState.Enter();
            }
        }

        public virtual void SwitchState(int index)
        {
            var state = GetState(index);
            SwitchState(state);
        }
    }
}
