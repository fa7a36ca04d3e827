/*
 * Shows one reward slot of the daily reward window and turns clicks on it into claims. A caller
 * fills in its texts and icon, then drives it through Setstate. Setstate swaps the locked,
 * unlocked and collected object groups, restarts the matching Animator clip, and shows either the
 * claim button or the cross. Clicks from the attached UIButtons reach OnButtonClick, which acts
 * only while the slot is unlocked: it plays a glow, fires the Claim trigger and then calls
 * OnClick. Disabling the component removes the listeners and clears the remembered state, so the
 * first Setstate after re-enabling always reapplies the visuals.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardCollectButton : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Close, Open and Done each activate one of these three objects and deactivate the other
        /// two; nothing changes if any of them is unassigned.
        /// </summary>
        [Header("No Animation")] public GameObject close;
        public GameObject open;
        public GameObject done;

        [Header("Text")]
        public Text CollectedText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text DayText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image Glow;
        public Image[] Icons;
        public Image Cross;

        [Header("Button")]
        public UIButton[] Buttons;

        public GameObject ClaimButton;
        
        [Header("Animtion")]
        public Animator Animator;

        /// <summary>
        /// Invoked only from OnButtonClick, and only while the slot is unlocked.
        /// </summary>
        public System.Action OnClick;
        
        /// <summary>
        /// Seconds to wait before the Unlock clip plays after the slot enters UnLocked; the wait
        /// ignores time scale.
        /// </summary>
        public float UnlockDelay { get; set; }
		public RewardState CurrentState { get { return _currentState; } }
        public int ButtonIndex { get; set; }

        /// <summary>
        /// Starts as None, which matches no real state, so the first Setstate always applies;
        /// OnDisable resets it to None again.
        /// </summary>
        public RewardState _currentState = RewardState.None;

        protected Tween _animTween;
        protected Tween _glowTween;

        #endregion


        #region Setup and Changeing State of the Button
        /// <summary>
        /// True only when all three state groups are assigned; the toggling methods do nothing
        /// otherwise.
        /// </summary>
        private bool Check()
        {
            if (close == null || open == null || done == null)
            {
                return false;
            }
	        
            return true;
        }

        /// <summary>
        /// None or any other value leaves the groups as they are.
        /// </summary>
        private void Change(RewardState state)
        {
            switch (state)
            {
	            case RewardState.Locked:Close();return;
	            case RewardState.UnLocked:Open();return;
	            case RewardState.Collected:Done();return;
            }
        }

        private void Close()
        {
            if (Check())
            {
                close.SetActive(true);
                open.SetActive(false);
                done.SetActive(false);
            }
        }

        private void Open()
        {
            if (Check())
            {
                close.SetActive(false);
                open.SetActive(true);
                done.SetActive(false);
            }
        }

        private void Done()
        {
            if (Check())
            {
                close.SetActive(false);
                open.SetActive(false);
                done.SetActive(true);
            }
        }
        #endregion

        #region Unity Functions

        protected virtual void OnEnable()
        {
            if (Glow != null)
            {
                Glow.gameObject.SetActive(false);
            }

            // OnDisable removes these listeners, so enabling the object again does not register
            // OnButtonClick twice.
            foreach (var button in Buttons)
            {
                if (button != null)
                {
                    button.onClick.AddListener(OnButtonClick);
                }
            }
        }

        protected virtual void OnDisable()
        {
            foreach (var button in Buttons)
            {
                if (button != null)
                {
                    button.onClick.RemoveListener(OnButtonClick);
                }
            }

            _currentState = RewardState.None;
        }
        
        #endregion

        /// <summary>
        /// Does nothing when state equals the current one, so repeating a state does not restart
        /// its animations.
        /// </summary>
        public void Setstate(RewardState state)
        {
            if (_currentState != state)
            {
                Change(state);

                if (_animTween != null)
                {
                    _animTween.Kill();
                }

                Animator.StopPlayback();

                switch (state)
                {
                    case RewardState.Locked:
                        // Layer -1 plays the first state found with this name, and normalized time
                        // 0 restarts the clip from its beginning.
                        Animator.Play("LockedButtonAnim", -1, 0f);
                        break;

                    case RewardState.UnLocked:
                        // UnLocked first shows the locked clip and switches to Unlock after
                        // UnlockDelay; SetUpdate(true) lets the delay run even when time scale is
                        // zero.
                        Animator.Play("LockedButtonAnim", -1, 0f);
                        DOVirtual.DelayedCall(UnlockDelay, () => { Animator.Play("Unlock", -1, 0f); }).SetUpdate(true);
                        break;

                    case RewardState.Collected:
                        Animator.Play("CollectedButtonAnim", -1, 0f);
                        break;
                }

                // Staggers the clips by slot: index 3 gives an offset of 0.6.
                Animator.SetFloat("AnimOffset", ButtonIndex * 0.2f);

                if (ClaimButton != null)
                {
                    ClaimButton.SetActive(state == RewardState.UnLocked);
                }

                if (Cross != null)
                {
                    Cross.gameObject.SetActive(state == RewardState.Collected);
                }

                _currentState = state;
            }
        }

        /// <summary>
        /// Kills the previous glow tween first, so two fades never change Glow's alpha at the same
        /// time.
        /// </summary>
        public void PlayGlowEffect()
        {
            if (Glow != null)
            {
                if (_glowTween != null)
                {
                    _glowTween.Kill();
                }

                Glow.gameObject.SetActive(true);
                // Starts fully transparent, fades to 0.7 alpha in 0.1 s, then fades back to 0 in
                // 0.75 s and hides the glow; both steps ignore time scale.
                Glow.color = new Color(1, 1, 1, 0);
                _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(() =>
                {
                    // The fade-out replaces _glowTween, so a restart during this phase can still
                    // kill it.
                    _glowTween = Glow.DOFade(0, 0.75f).OnComplete(() => { Glow.gameObject.SetActive(false); }).SetUpdate(true);
                });
            }
        }

        public void SetItemAmountText(string value)
        {
            if (ItemAmountText != null)
            {
                ItemAmountText.text = value;
            }
        }

        public void SetName(string value)
        {
            if (ItemNameText != null)
            {
                ItemNameText.text = value;
            }
        }

        public void SetIcon(Sprite icon, float scale = 1)
        {
            foreach (var img in Icons)
            {
                if (img != null)
                {
                    Debug.Log("logo name: " + icon.name);
                    img.sprite = icon;
                }
            }
        }

        /// <summary>
        /// Text is the localized day term, a space, then the number, so passing 7 ends in " 7".
        /// </summary>
        public void SetDay(int value)
        {
            if (DayText != null)
            {
                DayText.text = I2.Loc.ScriptLocalization.Get("Daily Rewards/Day Button") + " " + value;
            }
        }

        /// <summary>
        /// The glow and the Claim trigger start before OnClick runs the claim handler.
        /// </summary>
        protected void OnButtonClick()
        {
            if (CurrentState == RewardState.UnLocked && OnClick != null)
            {
                PlayGlowEffect();

                Animator.SetTrigger("Claim");

	            OnClick();
            }
        }
    }
}
