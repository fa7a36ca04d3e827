/*
 * Shows the "next reward" progress label, gems held over the next threshold, and plays a burst
 * effect whenever the gem count changes. Awake clones the icon as a hidden child to use for the
 * burst. OnEnable subscribes to gem updates and language changes and OnDisable unsubscribes, so
 * the label also re-localizes while visible.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.GemMine
{
    public class GemMineNextRewardUI : MonoBehaviour
    {
        public Text NextRewardText;
        public Image Icon;

        protected Image _icon;
        protected Tween[] _iconTween = new Tween[2];
        protected int _collectedGems = 0;

        protected void Awake()
        {
            if (Icon != null)
            {
                // The clone is parented to the original icon and reset to zero local position and
                // unit scale, so it sits exactly over it.
                var go = Instantiate(Icon.gameObject, Icon.transform);

                _icon = go.GetComponent<Image>();

                go.SetActive(false);

                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
        }

        protected virtual void OnEnable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate += UpdateUIFx;
            LocalizationManager.OnLocalizeEvent += UpdateUI;
            UpdateUI();
        }

        protected virtual void OnDisable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate -= UpdateUIFx;
            LocalizationManager.OnLocalizeEvent -= UpdateUI;
        }

        protected virtual void UpdateUIFx()
        {
            if (_icon != null)
            {
                // Stopping both old tweens lets a new gem update restart the burst from full size
                // and opacity.
                foreach (var t in _iconTween)
                {
                    if (t == null)
                        continue;

                    t.Kill();
                }
                _icon.gameObject.SetActive(true);

                _icon.transform.localScale = Vector3.one;

                _icon.color = Color.white;

                // Over one second the clone grows to double size and fades out, then hides.
                _iconTween[0] = _icon.transform.DOScale(2f, 1.0f).SetUpdate(true);

                _iconTween[1] = _icon.DOFade(0f, 1.0f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                {
                    _icon.gameObject.SetActive(false);
                });
            }

            UpdateUI();
        }

        protected virtual void UpdateUI()
        {
            if (NextRewardText == null)
                return;

            int gemValue = GemMineCollectedGems.CollectedGems;

            // With 80 gems this reads the localized label followed by "80/105".
            NextRewardText.text = ScriptLocalization.Get("GemMine/Next Reward") + " " + gemValue + "/" + GemMineCollectedGems.GetNextRequiredGems(gemValue);
        }
    }
}
