/*
 * Drives one gem mine reward slot: Setstate switches which texts, icons and overlays are visible
 * for the locked, unlocked and collected states and records the state, while the Set* methods fill
 * in the labels and icon. Clicks from the UIButton reach OnButtonClick, which acts only in the
 * unlocked state: it plays a short glow flash and then calls the OnClick delegate that the owner
 * assigned. The listener is attached in OnEnable and detached in OnDisable, so it is registered
 * once per enabled period.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.UI;

namespace WelbeVel.GemMine
{
    public class GemMineCollectButton : MonoBehaviour
    {
        [Header("Text")]
        public Text CollectText;
        public Text CollectedText;
        public Text GemAmountText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text GoldAmountText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image GemIcon;
        public Image Icon;
        public Image Glow;

        [Header("Button")]
        public UIButton Button;

        [Header("Animtion")]
        public Animator Animator;
        /// <summary>
        /// Set by the owning screen and called only while the slot is unlocked, as checked in
        /// OnButtonClick.
        /// </summary>
        public System.Action OnClick;

        protected Tween _animTween;
        /// <summary>
        /// Holds whichever glow fade is running, first the fade in and then the fade out, so
        /// PlayGlowEffect can stop it before restarting.
        /// </summary>
        protected Tween _glowTween;

        public float UnlockDelay { get; set; } = 0.0f;
        public RewardState CurrentState { get; protected set; }
        public int ButtonIndex { get; set; } = 0;

        protected virtual void OnEnable()
        {
            // The glow starts hidden each time the slot is enabled; the unlocked and collected
            // states and PlayGlowEffect show it again.
            if (Glow != null)
                Glow.gameObject.SetActive(false);

            if (Button != null)
            {
                Button.onClick.AddListener(OnButtonClick);
            }
        }

        protected virtual void OnDisable()
        {
            if (Button != null)
            {
                Button.onClick.RemoveListener(OnButtonClick);
            }
        }

        /// <summary>
        /// CurrentState is written after the visuals are switched, and it is the value
        /// OnButtonClick checks to decide whether a click counts.
        /// </summary>
        public void Setstate(RewardState state)
        {
            // Show button
            switch (state)
            {
                case RewardState.Locked:
                    {
                        stateLocked();
                        break;
                    }

                case RewardState.UnLocked:
                    {
                        stateUnlocked();
                        break;
                    }

                case RewardState.Collected:
                    {
                        stateCollected();
                        break;
                    }
            }

            CurrentState = state;
        }

        /// <summary>
        /// Locked shows the collect label, icon, lock, greyscale overlay and gem cost icon, and
        /// hides the item name and glow.
        /// </summary>
        private void stateLocked()
        {
            setGameobjectState(CollectedText.gameObject, false);
            setGameobjectState(ItemNameText.gameObject, false);
            setGameobjectState(Glow.gameObject, false);

            setGameobjectState(CollectText.gameObject, true);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, true);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, true);
            setGameobjectState(GemIcon.gameObject, true);
        }

        /// <summary>
        /// Unlocked shows the icon, item name and glow, with no lock, overlay or gem icon.
        /// </summary>
        private void stateUnlocked()
        {
            setGameobjectState(CollectedText.gameObject, false);
            setGameobjectState(ItemNameText.gameObject, true);
            setGameobjectState(Glow.gameObject, true);

            setGameobjectState(CollectText.gameObject, false);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, false);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, false);
            setGameobjectState(GemIcon.gameObject, false);
        }

        /// <summary>
        /// Collected matches unlocked, except that the collected label replaces the item name.
        /// </summary>
        private void stateCollected()
        {
            setGameobjectState(CollectedText.gameObject, true);
            setGameobjectState(ItemNameText.gameObject, false);
            setGameobjectState(Glow.gameObject, true);

            setGameobjectState(CollectText.gameObject, false);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, false);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, false);
            setGameobjectState(GemIcon.gameObject, false);
        }

        /// <summary>
        /// Skips null objects, but the state methods read .gameObject on each field first, so every
        /// field they use must be assigned.
        /// </summary>
        private void setGameobjectState(GameObject obj, bool state)
        {
            if (obj != null)
                obj.SetActive(state);
        }

        public void PlayGlowEffect()
        {
            if (Glow == null)
                return;

            // Killing the previous tween first means repeated clicks restart the flash from zero
            // alpha instead of stacking fades.
            if (_glowTween != null)
                _glowTween.Kill();

            Glow.gameObject.SetActive(true);

            Glow.color = new Color(1f, 1f, 1f, 0f);

            // Fades in to 70% alpha in 0.1 s, then out to zero over 0.75 s and hides the glow;
            // SetUpdate(true) keeps both fades running while Time.timeScale is zero.
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(() =>
            {
                // Replacing _glowTween here lets a later Kill stop the fade out as well.
                _glowTween = Glow.DOFade(0f, 0.75f).OnComplete(() =>
                {
                    Glow.gameObject.SetActive(false);
                }).SetUpdate(true);
            });
        }

        public void SetGemAmount(int value)
        {
            if (GemAmountText != null)
            {
                GemAmountText.text = value.ToString();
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

        public void SetIcon(Sprite icon)
        {
            if (Icon != null)
            {
                Icon.sprite = icon;
            }
            else
            {
                Debug.Log("<color=yellow>Logo == null ?= true</color>");
            }
        }

        public void SetGoldAmount(int value)
        {
            if (GoldAmountText != null)
            {
                // Adds a plus sign, so 50 becomes "+50".
                GoldAmountText.text = $"+{value}";
            }
        }

        protected void OnButtonClick()
        {
            // Clicks in the locked or collected state, or with no handler assigned, are ignored.
            if (CurrentState == RewardState.UnLocked && OnClick != null)
            {
                // The glow starts before the handler runs, so it plays even if the handler changes
                // the state.
                PlayGlowEffect();

                OnClick();
            }
        }
    }
}
