/*
 * The same empty IState hooks as the plain StateBase, but on a MonoBehaviour, so a state can be a
 * component on a GameObject.
 */
using UnityEngine;
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl.Unity
{
    public abstract class StateBase : MonoBehaviour, IState
    {
        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void Exit()
        {
        }
    }
}
