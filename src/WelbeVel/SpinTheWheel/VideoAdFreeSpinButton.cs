/*
 * Grants one extra wheel spin when the player finishes a rewarded video started from this button,
 * logging an analytics event at the same moment.
 */
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.Ads;
using WelbeVel.Analytics;
namespace WelbeVel.SpinTheWheel
{
    [RequireComponent(typeof(UIButton))]
    public class VideoAdFreeSpinButton : MonoBehaviour
    {
        public SpinTheWheelBase SpinTheWheelObject;

        protected UIButton button;

        protected virtual void Awake()
        {
            button = GetComponent<UIButton>();
            button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
            // The spin is added only in the reward callback, not on the click itself.
            VideoAdHandler.Instance.ShowRewardVideo(() => {
                AnalyticsManager.CreateEvent("VideoRewards", "Free Spin");
                SpinTheWheelObject.SpinCount++;
            });
        }
    }
}
