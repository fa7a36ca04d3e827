/*
 * Plain C# state machine holding a list of states and one current state. SwitchState runs Exit on
 * the old state before Enter on the new one, and ExecuteCurrentState forwards Execute to the
 * current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl
{
    public abstract class StateMachineBase : IStateMachine
    {
        /// <summary>
        /// Duplicates are allowed, and RemoveState drops only the first match; removing the current
        /// state does not clear _currentState.
        /// </summary>
        protected List<IState> _states;

        protected IState _currentState;

        public StateMachineBase()
        {
            _states = new List<IState>();
        }

        public virtual void AddState(IState state)
        {
            _states.Add(state);
        }

        public virtual void RemoveState(IState state)
        {
            _states.Remove(state);
        }

        public virtual IEnumerator<IState> GetEnumerator()
        {
            return _states.GetEnumerator();
        }

        public virtual int Count()
        {
            return _states.Count;
        }

        public virtual IState GetState(int index)
        {
            // With 3 states, indices 0 to 2 are valid and 3 throws.
            if (index < 0 || index > _states.Count - 1)
                throw new ArgumentOutOfRangeException("index");

            return _states[index];
        }

        public virtual IState GetCurrentState()
        {
            return _currentState;
        }

        /// <summary>
        /// ToArray returns a new array, so changes to it leave the list unchanged.
        /// </summary>
        public virtual IState[] GetAllStates()
        {
            return _states.ToArray();
        }

        public virtual void ExecuteCurrentState()
        {
            if (_currentState != null) _currentState.Execute();
        }

        public virtual void SwitchState(int index)
        {
            var state = GetState(index);
            SwitchState(state);
        }

        /// <summary>
        /// The state does not need to be in the list.
        /// </summary>
        public virtual void SwitchState(IState state)
        {
            if (_currentState != null) _currentState.Exit();
            _currentState = state;
            _currentState.Enter();
        }
    }
}
