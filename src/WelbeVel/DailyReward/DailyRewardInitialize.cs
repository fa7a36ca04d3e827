/*
 * Opens the daily reward menu automatically when the reward window reports an unlocked reward, at
 * most once until Reset. Awake looks up a DailyRewardsUI if none is assigned, asks it to check
 * rewards, and schedules the menu to open one second later on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardInitialize : MonoBehaviour
    {
        #region Variables

        public DailyRewardsUI DailyRewardsUI;
        public float DelayTime = 1f;

        /// <summary>
        /// Static, so every instance shares it and it survives scene loads; Reset clears it.
        /// </summary>
        public static bool _showOnlyOnes;
        protected Tween _openMenuDelay;

        #endregion

        public virtual void Reset()
        {
            if (_openMenuDelay != null)
            {
                _openMenuDelay.Kill();
            }

            _showOnlyOnes = false;

            MenuManager.Instance.CloseMenu(DailyRewardsUI.DailyRewardMenuName);
        }

        protected virtual void Awake()
        {
            if (DailyRewardsUI == null)
            {
                DailyRewardsUI = FindObjectOfType<DailyRewardsUI>();
            }

            // Skips the check entirely once an earlier Awake has scheduled the menu.
            if (DailyRewardsUI == null || _showOnlyOnes)
            {
                return;
            }

            if (DailyRewardsUI.CheckRewardsState())
            {
                _showOnlyOnes = true;

                _openMenuDelay = DOVirtual.DelayedCall(1f, () =>
                {
                    if (MenuManager.Instance != null)
                    {
                        MenuManager.Instance.OpenMenu(DailyRewardsUI.DailyRewardMenuName, true, false);
                    }
                }).SetUpdate(true);
            }
        }
    }
}
