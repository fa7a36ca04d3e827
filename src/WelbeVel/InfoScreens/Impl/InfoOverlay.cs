using System.Collections;
using UnityEngine;
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Api;
using WelbeVel.States.Impl.Unity;
using WelbeVel.Analytics;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// Info overlay.
    /// </summary>
    public class InfoOverlay : StateMachineBase, IShowable, IState
    {
        /// <summary>
		/// Set state value to false (HideState).
        /// </summary>
        public const int HideValue = 0;

        /// <summary>
        /// Set state value to true (ShowState).
        /// </summary>
        public const int ShowValue = 1;

		/// <summary>
		/// Screen.
		/// </summary>
		public InfoScreen Screen;

        /// <summary>
        /// The analytics screen ID for tracking.
        /// </summary>
        public string AnalyticsScreenID;

		/// <summary>
		/// Whether the overlay is showing.
		/// </summary>
		protected bool _isShowing;

        /// <summary>
        /// The screen.
        /// </summary>
        protected IScreen _screen;

        /// <inheritdoc />
        public bool IsShowing
		{
			get { return _isShowing; }
		}

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected virtual void Awake ()
        {
            if (Screen == null)
            {
                throw new System.NullReferenceException("Screen");
            }

            _screen = Screen.GetComponent<IScreen>();

            HideState hideState = new HideState(_screen);
            ShowState showState = new ShowState(_screen);

            AddState(hideState);
            AddState(showState);
        }

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected virtual void OnEnable ()
		{
            // Started on enable and run after two end-of-frame waits, giving the manager's Awake a
            // chance to set Instance.
            StartCoroutine("DelayCall");
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected virtual void OnDisable()
        {
            // Hides when disabled so the state machine does not keep a showing state for an
            // inactive object.
            if (_isShowing)
            {
                Hide();
            }
        }

        private IEnumerator DelayCall()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            DelayedCall();
        }

        /// <summary>
        /// Delayeds the call.
        /// </summary>
        protected virtual void DelayedCall()
        {
            // Ensure that the InfoScreenManager has access to a reference.
            InfoScreenManager.Instance.SetCurrentState(this);

            // Show if manager is showing and not already showing.
            // Hide if manager is hiding and currently showing.
            if (InfoScreenManager.Instance.IsShowing && !_isShowing)
            {
                Show();
            }
            else if (!InfoScreenManager.Instance.IsShowing && _isShowing)
            {
                Hide();
            }
        }

        /// <summary>
        /// Hide the overlay.
        /// </summary>
        public virtual void Hide ()
		{
			_isShowing = false;
			SwitchState(HideValue);
		}

		/// <summary>
		/// Show the overlay.
		/// </summary>
		public virtual void Show ()
		{
			_isShowing = true;
			SwitchState(ShowValue);

            if (!string.IsNullOrEmpty(AnalyticsScreenID))
            {
                AnalyticsManager.CreateScreen(AnalyticsScreenID);
            }
		}

        /// <inheritdoc />
        public virtual void Enter()
        {
            Show();
        }

        /// <inheritdoc />
        public virtual void Execute()
        {
        }

        /// <inheritdoc />
        public virtual void Exit()
        {
            Hide();
        }
    }
}
