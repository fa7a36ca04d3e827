/*
 * Runs the daily reward window: it owns the saved progress, decides which slot unlocks each day,
 * and keeps the slot buttons in sync. CheckRewardsState loads the save and, if needed, creates the
 * current cycle of MaxDays + 1 rewards. It then unlocks at most one locked reward once the stored
 * unlock time has passed, starts a new cycle when all rewards are collected, and saves. UpdateUI
 * runs that check on every enable and after every claim, then pushes each reward's day, icon,
 * amount, name and state to its button. Claims start in OnCollectButtonClick and finish in the
 * reward's callback, which marks the button collected and refreshes the window.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Random = UnityEngine.Random;

namespace WelbeVel.DailyReward
{
    public class DailyRewardsUI : MonoBehaviour
    {
        #region Variables

        [Header("Localization")]
        [TermsPopup]
        public string DaysToGoLocalization = "Daily Rewards/DaysToGo";

        [TermsPopup]
        public string DayToGoLocalization = "Daily Rewards/DayToGo";


        [Header("Settings")]
        public int MaxDays = 5;

        public DailyRewardsData DailyRewardsData;

        [Space]
        public DailyRewardCollectButton CollectButtonPrefab;
        public Transform SpawnParent;

        [Space]
        public DailyRewardCollectButton FinalCollectButton;
        public Text DaysCountDown;
        public GameObject DaysCountDownObject;

        [Space]
        public ScrollRect ScrollRect;

        [MenuName]
        public string DailyRewardMenuName;
        /// <summary>
        /// When set, the menu closes 1.5 s after a claim leaves no unlocked reward.
        /// </summary>
        public bool CloseWindowAfterClaim;

        protected RewardsSaveData _saveData;
        protected DailyRewardCollectButton[] _collectButtons;
        /// <summary>
        /// Set when a new cycle starts, so the next UpdateUI plays every button's glow once.
        /// </summary>
        protected bool _showNewRewardsFx;
        /// <summary>
        /// Index of the button whose claim effect is still running, which UpdateUI leaves alone; -1
        /// means none.
        /// </summary>
        protected int _effectWaitButton = -1;
        /// <summary>
        /// Set by claims and state changes; CheckRewardsState saves when it is set, and Save clears
        /// it.
        /// </summary>
        protected bool _needsASave;

        protected Tween _closeWindow;

        #endregion

        /// <summary>
        /// Buttons must exist before OnEnable calls UpdateUI; Unity runs Awake first.
        /// </summary>
        protected void Awake()
        {
            CreateButtons();
        }

        protected void OnEnable()
        {
            UpdateUI(true);
        }

        protected void OnDisable()
        {
            if (_closeWindow != null)
            {
                _closeWindow.Kill();
            }
        }

        /// <summary>
        /// Returns true when any reward is unlocked and waiting to be claimed.
        /// </summary>
        public bool CheckRewardsState()
        {
            if (_saveData == null)
            {
                Load();
            }

            if (_saveData.GenerateRewards == null)
            {
                _saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays + 1);
            }

            bool hasUnlockButton = false;
            bool claimedEverything = true;
            bool unlocked = false;
            bool buttonIsUnlocked = false;

            // LastUnlockTime holds the UTC ticks of the next allowed unlock; once that time has
            // passed, one unlock is allowed in this call.
            if (_saveData.LastUnlockTime < ProtectedTime.GetUTCTime().Ticks)
            {
                unlocked = buttonIsUnlocked = true;
            }

            for (var i = 0; i < _saveData.GenerateRewards.Length; i++)
            {
                if (_saveData.GenerateRewards[i].State != RewardState.Collected)
                {
                    claimedEverything = false;
                }

                // Only the first Locked reward unlocks, because buttonIsUnlocked is cleared at
                // once: [Collected, Locked, Locked] becomes [Collected, UnLocked, Locked]. Rewards
                // already unlocked but unclaimed stay unlocked and count toward the result.
                if (buttonIsUnlocked && _saveData.GenerateRewards[i].State == RewardState.Locked)
                {
                    buttonIsUnlocked = false;
                    _saveData.GenerateRewards[i].State = RewardState.UnLocked;
                }

                if (_saveData.GenerateRewards[i].State == RewardState.UnLocked)
                {
                    hasUnlockButton = true;
                }
            }

            if (claimedEverything)
            {
                // Day moves forward before the new cycle is generated from it. For example, with
                // MaxDays 5, Day 0 becomes 6.
                _saveData.Day += MaxDays + 1;

                _saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays + 1);
                // A new cycle also sets unlocked, so the timer below restarts from now.
                unlocked = true;
                _needsASave = true;
                
                _showNewRewardsFx = true;

                for (var i = 0; i < _saveData.GenerateRewards.Length; i++)
                {
                    // buttonIsUnlocked is still true here only if the time had passed and the
                    // first loop found no Locked reward, so the new cycle's first slot unlocks
                    // only when a day is due.
                    if (buttonIsUnlocked && _saveData.GenerateRewards[i].State == RewardState.Locked)
                    {
                        buttonIsUnlocked = false;
                        _saveData.GenerateRewards[i].State = RewardState.UnLocked;

                        hasUnlockButton = true;

                        break;
                    }
                }
            }

            if (unlocked)
            {
                // The next unlock is allowed one day after now, not one day after the previous
                // unlock time.
                _saveData.LastUnlockTime = ProtectedTime.GetUTCTime().AddDays(1).Ticks;
                _needsASave = true;
            }

            if (_needsASave)
            {
                Save();
            }

            return hasUnlockButton;
        }

        /// <summary>
        /// Values above 1 use the plural term and 1 uses the singular; 0 hides the countdown
        /// object.
        /// </summary>
        protected void SetDaysCountDown(int index)
        {
            if (DaysCountDown != null)
            {
                DaysCountDown.text = index + " " + ScriptLocalization.Get(index > 1 ? DaysToGoLocalization : DayToGoLocalization);
            }

            if (DaysCountDownObject != null)
            {
                DaysCountDownObject.SetActive(index > 0);
            }
        }

        /// <summary>
        /// Only MaxDays buttons are spawned; the last slot reuses FinalCollectButton, so
        /// _collectButtons holds MaxDays + 1 entries.
        /// </summary>
        protected virtual void CreateButtons()
        {
            _collectButtons = new DailyRewardCollectButton[MaxDays + 1];

            for (int i = 0; i < MaxDays; i++)
            {
                _collectButtons[i] = Instantiate(CollectButtonPrefab, new Vector3(0, 0, 0), Quaternion.identity, SpawnParent);
                _collectButtons[i].gameObject.transform.localScale = new Vector3(1, 1, 1);


                // transform and transformOrigin are the same component; these lines keep x and y
                // and set local z to 0.
                var transform = _collectButtons[i].GetComponent<RectTransform>();
                var transformOrigin = _collectButtons[i].GetComponent<RectTransform>();

                float valX = transform.localPosition.x;

                transformOrigin.localPosition = new Vector3(valX, transform.localPosition.y, 0);
                SetupButton(i);
            }

            _collectButtons[MaxDays] = FinalCollectButton;
            SetupButton(MaxDays);
        }

        protected void SetupButton(int index)
        {
            _collectButtons[index].ButtonIndex = index;

            // index is a parameter, so each lambda keeps its own slot number.
            _collectButtons[index].OnClick += () => { OnCollectButtonClick(index); };
        }

        /// <summary>
        /// When focusScrollRect is set, only the first unlocked button found is scrolled to.
        /// </summary>
        protected void UpdateUI(bool focusScrollRect = false)
        {        
            CheckRewardsState();

            int unlockDelay = 1;
            int daysToGo = 0;

            for (int i = 0; i < _collectButtons.Length; i++)
            {
                // Skipped so a refresh during a claim does not reset that button's visuals before
                // its callback marks it collected.
                if (_effectWaitButton == i)
                {
                    continue;
                }

                // With fewer saved rewards than buttons, this returns early, so the countdown and
                // _showNewRewardsFx are not updated.
                if (i >= _saveData.GenerateRewards.Length)
                {
                    return;
                }

                GeneratedRewardSaveData data = _saveData.GenerateRewards[i];
                var reward = DailyRewardsData.GetReward(data);

                DailyRewardCollectButton collectButton = _collectButtons[i];

                // Day numbers continue across cycles: Day 6 with i 0 shows 7.
                collectButton.SetDay(_saveData.Day + i + 1);
                // Each button that is not collected pushes later ones back by 0.8 s; with
                // [Collected, UnLocked, Locked] the delays are 0.8, 0.8 and 1.6.
                collectButton.UnlockDelay = unlockDelay * 0.8f;
                collectButton.SetIcon(reward.GetIcon(data), reward.ImageScale);
                collectButton.SetItemAmountText(reward.GetItemAmount(data));
                collectButton.SetName(reward.GetName(data));
                collectButton.Setstate(data.State);

                if (_showNewRewardsFx)
                {
                    collectButton.PlayGlowEffect();
                }

                if (focusScrollRect && data.State == RewardState.UnLocked)
                {
                    FocusScrollRect(collectButton.transform as RectTransform);
                    focusScrollRect = false;
                }

                if (data.State != RewardState.Collected)
                {
                    unlockDelay++;
                }

                // daysToGo counts only locked rewards, since an unlocked one can be claimed now.
                if (data.State == RewardState.Locked)
                {
                    daysToGo++;
                }
            }

            SetDaysCountDown(daysToGo);

            _showNewRewardsFx = false;
        }

        /// <summary>
        /// Runs after 0.3 s, then sets normalizedPosition to (1, 0), the right and bottom end.
        /// </summary>
        public void FocusScrollRect(RectTransform item)
        {
            if (ScrollRect == null || ScrollRect.content == null || item == null)
            {
                return;
            }

            DOVirtual.DelayedCall(0.3f, () =>
            {
                //force the scrollrect content to update its size
                Canvas.ForceUpdateCanvases();

                //get the content (the container that contains our items)
                Vector2 contentSize = ScrollRect.content.sizeDelta;
                float addValue = Mathf.Clamp01((item.anchoredPosition.x) / Mathf.Abs(contentSize.x));

                ScrollRect.normalizedPosition = new Vector2(1, 0);
            });
        }

        public void Load()
        {
            // If deserialization returns null, a fresh RewardsSaveData with Day 0 is used.
            _saveData = SerializeToString.JsonDeserializeFromString<RewardsSaveData>(SecurePlayerPrefs.GetString("DailyRewardsUI", string.Empty)) ??
                        new RewardsSaveData();
        }

        public void Save()
        {
            SecurePlayerPrefs.SetString("DailyRewardsUI", SerializeToString.JsonSerializeToString(_saveData));
            _needsASave = false;
        }

        /// <summary>
        /// Only unlocked rewards are claimed; clicks in any other state do nothing.
        /// </summary>
        protected void OnCollectButtonClick(int index)
        {
            GeneratedRewardSaveData saveData = _saveData.GenerateRewards[index];
            var collectButton = _collectButtons[index];

            var reward = DailyRewardsData.GetReward(saveData);

            if (saveData.State == RewardState.UnLocked)
            {
                _needsASave = true;

                _effectWaitButton = index;

                // The first icon's world position is where the reward's feedback starts.
                // ClaimReward marks the entry Collected at once, and the save happens in the
                // callback's UpdateUI because _needsASave is already set.
                DailyRewardsData.ClaimReward(saveData, collectButton.Icons[0].GetComponent<RectTransform>().position, () =>
                {
                    _effectWaitButton = -1;

                    collectButton.Setstate(RewardState.Collected);
                    UpdateUI();

                    TryToCloseWindow();
                });

                Debug.LogWarning("Disabled Firebase.analytics");
                // The event name joins the cycle's Day with the reward's localized name.
                AnalyticsManager.CreateEvent("DailyLogin_Day_" + _saveData.Day + "_ItemName_" + reward.GetName(saveData), string.Empty);
            }
        }

        /// <summary>
        /// Looks for any reward still UnLocked rather than for all being collected, so locked
        /// rewards do not keep the window open.
        /// </summary>
        protected void TryToCloseWindow()
        {
            if (!CloseWindowAfterClaim)
            {
                return;
            }

            bool allClaimed = true;

            for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
            {
                if (_saveData.GenerateRewards[i].State == RewardState.UnLocked)
                {
                    allClaimed = false;
                }
            }

            if (allClaimed)
            {
                _closeWindow = DOVirtual.DelayedCall(1.5f, () => { MenuManager.Instance.CloseMenu(DailyRewardMenuName); }).SetUpdate(true);
            }
        }

        /// <summary>
        /// Save writes this to one prefs key as a serialized string, and Load reads it back.
        /// </summary>
        [Serializable]
        [DataContract]
        public class RewardsSaveData
        {
            [DataMember]
            public GeneratedRewardSaveData[] GenerateRewards;

            [DataMember]
            public int Day;
            /// <summary>
            /// UTC ticks after which the next reward may unlock.
            /// </summary>
            [DataMember]
            public long LastUnlockTime;
        }
    }
}
