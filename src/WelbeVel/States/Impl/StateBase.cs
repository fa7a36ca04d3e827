/*
 * Empty IState hooks, so a plain C# state overrides only the ones it needs.
 */
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl
{
    public abstract class StateBase : IState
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
