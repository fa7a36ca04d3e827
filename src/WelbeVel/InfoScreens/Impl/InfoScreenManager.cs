using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Api;
using WelbeVel.States.Impl.Unity;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// Info screen manager.
    /// </summary>
    public class InfoScreenManager : StateMachineBase, IShowable
    {
        /// <summary>
        /// The instance.
        /// </summary>
        private static InfoScreenManager _instance;

        /// <summary>
        /// Get access to the static instance.
        /// </summary>
        public static InfoScreenManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Whether the manager is showing.
        /// </summary>
        protected bool _isShowing;

        /// <inheritdoc />
        public bool IsShowing
        {
            get { return _isShowing; }
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance != null)
            {
                // Destroy is deferred and execution continues, so return to keep the
                // existing _instance.
                Destroy(gameObject);
                return;
            }

            _instance = this;
        }

        /// <summary>
        /// Toggle the visual state.
        /// </summary>
        public void Toggle()
        {
            if (!_isShowing)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <inheritdoc />
        public virtual void Show()
        {
            _isShowing = true;

            // Show current state.
            SwitchState(_currentState);
        }

        /// <inheritdoc />
        public virtual void Hide()
        {
            _isShowing = false;

            SwitchState((IState) null);
        }

        /// <inheritdoc />
        public virtual void SetCurrentState(IState state)
        {
            _currentState = state;
        }
    }
}
