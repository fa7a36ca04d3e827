using UnityEngine;
using WelbeVel.InfoScreens.Api;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// Info screen.
    /// </summary>
    public class InfoScreen : MonoBehaviour, IScreen
    {
        /// <summary>
        /// Whether the screen is showing.
        /// </summary>
        protected bool _isShowing;

        /// <inheritdoc />
		public bool IsShowing
		{
			get { return _isShowing; }
		}

        /// <inheritdoc />
        public virtual void Hide ()
		{
			_isShowing = false;
			gameObject.SetActive (false);
		}

        /// <inheritdoc />
        public virtual void Show ()
		{
			_isShowing = true;
			gameObject.SetActive (true);
		}
    }
}
