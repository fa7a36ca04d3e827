/*
 * Base class for one prize slot on a spin-the-wheel: subclasses implement GetReward, and this
 * class supplies the display name and a winning effect. The name comes from the localisation
 * system when LocalisedID is set, and from singleItemName otherwise. PlayWinningEffect fades in an
 * overlay, enlarges the prize image and plays a sound, and ResetEffect kills those tweens and
 * animates both back to their starting state.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.Audio;

namespace WelbeVel.SpinTheWheel
{
    public abstract class WheelItemBase : MonoBehaviour
    {
        public uint ChancesOfWinning = 1;

        [SerializeField]
        [Header("ItemInfo")]
        protected string singleItemName;

        [TermsPopup]
        public string LocalisedID;

        [SerializeField]
        protected string multipleItemNames;

        public Text itemNameText;
        [Header("Objects")]
        public Image Overlay;
        public float OverlayDuration = 1f;
        public Ease OverlayEase = Ease.Flash;

        [Space]
        public Image WinningItem;
        public Ease scaleEase = Ease.OutBounce;
        public float ScaleDuration = 1f;
        public float StartScale = 1f;
        public float EndScale = 1.2f;

        [Space]
        public AudioClip WinningSound;

        protected Color overlayColorOn, overlayColorOff;
        private bool ColorInitalized;

        /// <summary>
        /// Slot 0 holds the overlay colour tween and slot 1 the scale tween, so ResetEffect can
        /// kill both.
        /// </summary>
        protected Tweener[] tweeners = new Tweener[2];

        public abstract void GetReward();

        public virtual string PopupMessage
        {
            get
            {
                if(!string.IsNullOrEmpty(LocalisedID))
                {
                    return ScriptLocalization.Get(LocalisedID);
                }
                return singleItemName;
            }
        }

        public virtual string ItemName {
            get
            {
                if (!string.IsNullOrEmpty(LocalisedID))
                {
                    Debug.Log("Return localised text");
                    return ScriptLocalization.Get(LocalisedID);
                }
                Debug.Log("LocalisedID is: " + LocalisedID);
                return singleItemName;
            }
        }

        protected virtual void Awake()
        {
            if(Overlay != null)
            {
                // The colour set in the editor becomes the 'on' colour; 'off' is the same RGB with
                // alpha 0, and the overlay starts off.
                overlayColorOn = Overlay.color;
                overlayColorOff = new Color(Overlay.color.r,Overlay.color.g,Overlay.color.b,0f);
                Overlay.color = overlayColorOff;
                // Set only when Overlay exists; ResetEffect also requires it for the scale reset,
                // so without an Overlay the image is not scaled back.
                ColorInitalized = true;
            }
            if(WinningItem != null)
            {
                WinningItem.transform.localScale = Vector3.one * StartScale;
            }
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }

        protected void OnLanguageChanged()
        {
            if(itemNameText != null)
            {
                itemNameText.text = ItemName;
            }
        }

        public virtual void PlayWinningEffect()
        {
            if (Overlay != null)
            {
                // SetUpdate(true) makes the tween run on unscaled time, so it still plays when
                // Time.timeScale is 0.
                tweeners[0] = Overlay.DOColor(overlayColorOn, OverlayDuration).SetEase(OverlayEase).SetUpdate(true);
            }
            if (WinningItem != null)
            {
                tweeners[1] = WinningItem.transform.DOScale(EndScale, ScaleDuration).SetEase(scaleEase).SetUpdate(true);
            }
            AudioManager.Instance.PlayOneShot(WinningSound, 1f, SoundType.UI, 1f);
        }

        public virtual void ResetEffect()
        {
            var len = tweeners.Length;
            for (int i = 0; i < len; i++)
            {
                if (tweeners[i] == null)
                {
                    continue;
                }
                // Killing first stops a still-running win effect before the reverse tweens start
                // on the same properties; those reverse tweens use a fixed 1-second duration.
                tweeners[i].Kill();
            }

            if (Overlay != null && ColorInitalized) {
                tweeners[0] = Overlay.DOColor(overlayColorOff, 1f).SetUpdate(true);
            }

            if (WinningItem != null && ColorInitalized) {
                tweeners[1] = WinningItem.transform.DOScale(StartScale, 1f).SetUpdate(true);
            }
        }

        public virtual void SetValue(float value)
        {

        }
    }
}
