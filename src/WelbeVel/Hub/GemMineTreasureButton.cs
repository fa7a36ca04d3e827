/*
 * Drives the hub's treasure button. SetActive swaps the background and treasure sprites between
 * the active and inactive sets, SetTime sets the timer fill image, and DoPulse plays a one-time
 * pulse with sound. Clicks reach OnButtonClick through the listener added in OnEnable and removed
 * in OnDisable, and they are forwarded to OnClick only while the button is active.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    [RequireComponent(typeof(UIButton))]
    public class GemMineTreasureButton : MonoBehaviour
    {
        [Header("Button")]
        public UIButton UIButton;

        [Header("Image")]
        public Image BackGroundImage;
        public Image TreasureImage;
        public Image TimeImage;
        public Image PulseImage;

        [Serializable]
        public class TreasureInfo
        {
            public Sprite BackGroundSprite;
            public Sprite TreasureSprite;
        }

        [Header("Sprite")]
        public TreasureInfo Active;
        public TreasureInfo InActive;

        [Header("Audio")]
        public AudioClip PulseSound;

        /// <summary>
        /// Changed only through SetActive; OnButtonClick checks it.
        /// </summary>
        public bool IsActive { get; protected set; } = false;

        /// <summary>
        /// Once true, DoPulse does nothing until a caller sets it back to false.
        /// </summary>
        public bool Pulsed { get; set; } = false;
        public System.Action OnClick;

        protected virtual void OnEnable()
        {
            // UIButton is used here and in OnDisable without a null check, so it must be assigned.
            UIButton.onClick.AddListener(OnButtonClick);

            if (PulseImage != null)
                PulseImage.gameObject.SetActive(false);
        }

        protected virtual void OnDisable()
        {
            UIButton.onClick.RemoveListener(OnButtonClick);
        }

        public void SetActive(bool value)
        {
            if (value)
            {
                SetTreasureInfo(Active);
            }
            else
            {
                SetTreasureInfo(InActive);

                // An inactive button shows an empty timer; the active branch leaves the fill to
                // SetTime.
                TimeImage.fillAmount = 0f;
            }

            IsActive = value;
        }

        public void SetTime(float value)
        {
            TimeImage.fillAmount = value;
        }

        public void DoPulse(float delay)
        {
            if(Pulsed == false)
            {
                if(PulseImage != null)
                {
                    PulseImage.gameObject.SetActive(true);

                    // After the delay the pulse image doubles in size over one second; the sound
                    // and a one-second fade start with the scale tween, so they also wait for the
                    // delay.
                    PulseImage.transform.DOScale(2f, 1.0f).SetUpdate(true).SetDelay(delay).OnStart(() =>
                    {
                        AudioManager.Instance.PlayOneShot(PulseSound, 1f, SoundType.UI, 1f);

                        PulseImage.DOFade(0f, 1.0f).SetUpdate(true);
                    });
                }

                // Set even when there is no pulse image, so the one pulse is still used up.
                Pulsed = true;
            }
        }

        protected void SetTreasureInfo(TreasureInfo info)
        {
            if(BackGroundImage != null)
            {
                BackGroundImage.sprite = info.BackGroundSprite;
            }

            if(TreasureImage != null)
            {
                TreasureImage.sprite = info.TreasureSprite;
            }
        }

        protected virtual void OnButtonClick()
        {
            if (IsActive && OnClick != null)
                OnClick();
        }
    }
}
