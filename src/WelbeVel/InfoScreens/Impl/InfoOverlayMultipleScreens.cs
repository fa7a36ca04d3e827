using UnityEngine;
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Api;
using WelbeVel.States.Impl.Unity;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// Info overlay multiple screens.
    /// </summary>
    public class InfoOverlayMultipleScreens : StateMachineBase, IShowable, IState, INext, IPrev
    {
        /// <summary>
		/// Set state value to false (HideState).
        /// </summary>
        public const int HideOverlay = 0;

        /// <summary>
        /// Set state value to true (ShowState).
        /// </summary>
        public const int ShowOverlay = 1;

        /// <summary>
        /// Set state value to false (HideState).
        /// </summary>
        public const int HideScreen = 2;

        /// <summary>
        /// Set state value to true (ShowState).
        /// </summary>
        public const int ShowScreen = 3;

        /// <summary>
        /// Overlay screen.
        /// </summary>
        public InfoScreen OverlayScreen;

		/// <summary>
		/// Screen.
		/// </summary>
		public InfoScreen[] Screens;

        /// <summary>
        /// Current index.
        /// </summary>
        protected int _index;

        /// <summary>
        /// Whether the overlay is showing.
        /// </summary>
        protected bool _isShowing;

        /// <summary>
        /// All the screens.
        /// </summary>
        protected IScreen[] _screens;

        /// <summary>
        /// The current screen.
        /// </summary>
        protected IScreen _currentScreen;

        /// <summary>
        /// The overlay screen.
        /// </summary>
        protected IScreen _overlayScreen;

        /// <summary>
        /// The hide state.
        /// </summary>
        protected HideState _hideState;

        /// <summary>
        /// The show state.
        /// </summary>
        protected ShowState _showState;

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
            if (OverlayScreen == null)
            {
                throw new System.NullReferenceException("OverlayScreen");
            }

            _overlayScreen = OverlayScreen.GetComponent<IScreen>();

            // At least one screen is required, because the page states are built from index 0.
            if (Screens == null)
            {
                throw new System.NullReferenceException("Screens");
            }

            if (Screens.Length == 0)
            {
                throw new System.IndexOutOfRangeException("Screens");
            }

            _screens = new IScreen[Screens.Length];

            for (int i = 0; i < Screens.Length; i++)
            {
                InfoScreen screen = Screens[i];
                if (screen != null)
                {
                    IScreen iscreen = screen.GetComponent<IScreen>();
                    if (iscreen != null)
                    {
                        // Null or non-IScreen entries stay null in _screens, and switching to them
                        // passes null into the page states.
                        _screens[i] = iscreen;
                    }
                }
            }

            HideState hideState = new HideState(_overlayScreen);
            ShowState showState = new ShowState(_overlayScreen);

            _hideState = new HideState(_screens[_index]);
            _showState = new ShowState(_screens[_index]);

            AddState(hideState);
            AddState(showState);
            AddState(_hideState);
            AddState(_showState);
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected virtual void OnEnable()
        {
            // A fixed 0.5 s scaled-time delay before registering with the manager. It never fires
            // while timeScale is 0.
            Invoke("DelayedCall", 0.5f);
        }

        /// <summary>
        /// Delayeds the call.
        /// </summary>
        protected void DelayedCall()
        {
            // Ensure that the InfoScreenManager has access to a reference.
            InfoScreenManager.Instance.SetCurrentState(this);
        }

        /// <summary>
        /// Keeps the index in bounds.
        /// </summary>
        protected void KeepInBounds()
        {
            // Clamps rather than wraps, so Next on the last page and Prev on the first page stay
            // put.
            _index = Mathf.Clamp(_index, 0, Screens.Length - 1);
        }

        /// <summary>
        /// Switches the screen.
        /// </summary>
        protected void SwitchScreen()
        {
            // Hides the old page before the shared states are repointed. After this, the show
            // state targets the new page.
            SwitchState(HideScreen);

            _currentScreen = _screens[_index];

            _hideState.SetScreen(_currentScreen);
            _showState.SetScreen(_currentScreen);

            SwitchState(ShowScreen);
        }

        /// <summary>
        /// Hide the overlay.
        /// </summary>
        public virtual void Hide()
        {
            _isShowing = false;

            // Hide screen.
            SwitchState(_hideState);

            // Switch state.
            SwitchState(HideOverlay);
        }

        /// <summary>
        /// Show the overlay.
        /// </summary>
        public virtual void Show()
        {
            _isShowing = true;
            // Showing always restarts from the first page.
            _index = 0;

            SwitchScreen();

            // Switch state.
            SwitchState(ShowOverlay);

            // Show screen.
            SwitchState(_showState);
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

        /// <inheritdoc />
        public virtual void Next()
        {
            _index++;
            KeepInBounds();
            SwitchScreen();
        }

        /// <inheritdoc />
        public virtual void Prev()
        {
            _index--;
            KeepInBounds();
            SwitchScreen();
        }
    }
}
