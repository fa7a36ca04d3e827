/*
 * Rewarded-video button that limits how often a reward can be earned, using a fixed number of
 * cooldown slots. Each slot is stored as the UTC tick count at which it frees up, and a slot
 * counts as available once that tick count is earlier than the current time. Watching an ad fills
 * the first available slot with now plus WaitTime and saves the array. The button only trusts the
 * clock after TimeEvents reports a successful check: a click without one forces a check, and
 * TimeResult resumes the attempt when the answer arrives. Update drives a radial fill timer toward
 * the soonest slot to free up, and subclasses supply GetReward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Serialize;
using WelbeVel.TimeHelper;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.Ads
{
    [RequireComponent(typeof(UIButton))]
    public abstract class VideoAdButton : MonoBehaviour
    {
        public TimeInfo WaitTime = new TimeInfo(0, 12, 0, 0);
        public int TotalSlots = 3;

        public GameObject NotificationIcon;
        public Image Timer;
        public Text FreeCardsNotificationText;


        protected UIButton button;

        /// <summary>
        /// Shared by every instance of every subclass, and replaced whenever any instance runs
        /// Load. Each entry is a tick count, and zero, the value new slots start with, is always in
        /// the past.
        /// </summary>
        protected static long[] freeSlots;
        protected int freeSlotsCount;
        /// <summary>
        /// ButtonClick treats null or an unsuccessful result as unverified time; TimeResult only
        /// replaces this field with successful results.
        /// </summary>
        protected HourCheckResult timeResult;
        protected float timeCount;
        /// <summary>
        /// Refreshed in Update only once timeResult is set. GetFreeSlot and GetNextAvailableSlot
        /// compare against it, while GetTotalAvailableSlots reads TimeEvents.CurrentUTCTime
        /// directly.
        /// </summary>
        protected DateTime currentTime;
        /// <summary>
        /// Set when a click had to request a time check, so that TimeResult knows to continue with
        /// the ad.
        /// </summary>
        protected bool forceTimeUpdate;
        /// <summary>
        /// Index of the slot that frees up soonest, or -1 when none is cooling down; Update draws
        /// the timer from it.
        /// </summary>
        protected int nextAvailableSlot;

        protected abstract void GetReward();

        protected virtual void Start()
        {
            timeResult = TimeEvents.GetLastTimeCheck();
            // The button must be assigned before Load, because Load calls
            // UpdateFreeCardsNotification, which sets button.Interactable.
            button = GetComponent<UIButton>();
            Load();
            button.onClick.AddListener(ButtonClick);
        }

        protected virtual void OnEnable()
        {
            timeResult = TimeEvents.GetLastTimeCheck();
            TimeEvents.OnCheckResult += TimeResult;

        }

        protected virtual void OnDisable()
        {
            TimeEvents.OnCheckResult -= TimeResult;
        }


        /// <summary>
        /// Refreshes the count label, the button state and the notification icon. With active false
        /// the label shows 0 and nextAvailableSlot is left unchanged.
        /// </summary>
        public void UpdateFreeCardsNotification(bool active = true)
        {
            if (active)
                nextAvailableSlot = GetNextAvailableSlot();

            int t = GetTotalAvailableSlots();
            if (FreeCardsNotificationText != null)
                FreeCardsNotificationText.text = active ? t.ToString() : "0"; 

            // Without verified time the button stays clickable so that a click can trigger a time
            // check, and the icon is hidden.
            if (TimeEvents.GetLastTimeCheck().TimeSuccesfullChecked)
            {
                button.Interactable = t == 0 ? false : true;
                if (NotificationIcon != null)
                    NotificationIcon.SetActive(t != 0);
            }
            else
            {
                button.Interactable = true;
                if (NotificationIcon != null)
                    NotificationIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Counts the slots whose free-up time has passed: with ticks {0, now+5, now-1} the result
        /// is 2.
        /// </summary>
        public int GetTotalAvailableSlots()
        {
            int a = 0;
            foreach (var item in freeSlots)
            {
                if (item < TimeEvents.CurrentUTCTime.Ticks)
                    a++;
            }
            return a;
        }
        /// <summary>
        /// Picks the smallest tick value still in the future, which is the slot that frees up next;
        /// returns -1 when every slot is already free.
        /// </summary>
        protected int GetNextAvailableSlot()
        {
            long l = long.MaxValue;
            int index = -1;


            for (int i = 0; i < freeSlots.Length; i++)
            {
                if (freeSlots[i] > currentTime.Ticks && freeSlots[i] < l)
                {
                    l = freeSlots[i];
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the first free slot by index, or -1 while all slots are still cooling down.
        /// </summary>
        protected int GetFreeSlot()
        {
            for (int i = 0; i < freeSlots.Length; i++)
            {
                if (freeSlots[i] < currentTime.Ticks)
                    return i;
            }
            return -1;
        }


        /// <summary>
        /// Starts the cooldown on one free slot, persists the array and refreshes the UI. Returns
        /// false, changing nothing, when no slot is free.
        /// </summary>
        protected bool RegisterSlot()
        {

            int index = GetFreeSlot();
            if (index == -1)
                return false;

            freeSlots[index] = currentTime.Add(WaitTime.GetTimeSpan()).Ticks;
            Save();
            UpdateFreeCardsNotification();
            return true;
        }

        /// <summary>
        /// With no free slot, shows a localized error instead of an ad, falling back to built-in
        /// English text when a key has no translation.
        /// </summary>
        protected void TryToShowVideoAd()
        {
            if (GetTotalAvailableSlots() == 0)
            {
                string text = I2.Loc.ScriptLocalization.Get("Messages/Video Ad Error");

                if (string.IsNullOrEmpty(text))
                    text = "Unable to show a video ad";


                string title = I2.Loc.ScriptLocalization.Get("Messages/Error Title");
                if (string.IsNullOrEmpty(title))
                    title = "Error";

                MenuManager.Instance.MessageBox(text, title, MessageType.Okay, null, null);
                UpdateFreeCardsNotification();
                return;
            }

            // The reward runs only from the ad's completion callback, after the slot is consumed
            // and saved.
            VideoAdHandler.Instance.ShowRewardVideo(() =>
            {
                RegisterSlot();
                GetReward();
            }
            );
        }

        protected virtual void Load()
        {
            // When deserialization gives null, TotalSlots zeroed entries are created and all are
            // available at once. A saved array keeps its stored length even if TotalSlots differs.
            freeSlots = SerializeToString.XmlDeserializeFromString<long[]>(SecurePlayerPrefs.GetString("FreeCardVideoAdCount", string.Empty)) ?? new long[TotalSlots];
            UpdateFreeCardsNotification();
        }

        protected virtual void Save()
        {
            SecurePlayerPrefs.SetString("FreeCardVideoAdCount", SerializeToString.XmlSerializeToString(freeSlots));
            ZPlayerPrefs.Save();
        }

        protected virtual void ButtonClick()
        {
            // Without a successful time check the click only requests one; TimeResult then shows
            // the ad or an error once the result arrives.
            if(timeResult == null || !timeResult.TimeSuccesfullChecked)
            {
                forceTimeUpdate = true;
                TimeEvents.ForceTimeCheck();
                return;
            }

            TryToShowVideoAd();           
        }

        protected void Update()
        {
            // Seconds since the last successful time check; TimeResult resets it.
            timeCount += Time.deltaTime;

            if(timeResult == null)
             return;

            currentTime = TimeEvents.CurrentUTCTime;

            //Update timer
            if (nextAvailableSlot != -1)
            {
               long l = freeSlots[nextAvailableSlot] - currentTime.Ticks;
                // Fill is the remaining cooldown as a fraction of WaitTime, clamped to 0..1: with
                // a WaitTime of 100 ticks and 25 remaining, fillAmount is 0.25.
                Timer.fillAmount = Mathf.Clamp(l, 0, WaitTime.GetTimeSpan().Ticks) / (float)WaitTime.GetTimeSpan().Ticks;

                // Once the slot has freed up, the timer hides and the refresh picks the next
                // cooling slot, or -1.
                if (freeSlots[nextAvailableSlot] < currentTime.Ticks)
                {
                    Timer.gameObject.SetActive(false);
                    UpdateFreeCardsNotification();
                }
                else
                    Timer.gameObject.SetActive(true);
            }
            else if (Timer != null)
            {
                Timer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Handler for TimeEvents.OnCheckResult, subscribed only while the component is enabled.
        /// </summary>
        protected void TimeResult(HourCheckResult Result)
        {
            if (Result.TimeSuccesfullChecked)
            {
                timeResult = Result;
                timeCount = 0;
                UpdateFreeCardsNotification();
            }
            else if (timeResult == null)
            {
                // A failed check with no earlier result shows zero available slots.
                UpdateFreeCardsNotification(false);
            }

            // Continues a click that was waiting on this check. The flag is cleared first so that
            // a later, unrelated check does not show an ad.
            if (forceTimeUpdate)
            {
                forceTimeUpdate = false;
                if (Result.TimeSuccesfullChecked)
                {
                    TryToShowVideoAd();
                }
                else
                {
                    string text = I2.Loc.ScriptLocalization.Get("Messages/Video Ad Error");

                    if (string.IsNullOrEmpty(text))
                        text = "Unable to show a video ad";


                    string title = I2.Loc.ScriptLocalization.Get("Messages/Error Title");
                    if (string.IsNullOrEmpty(title))
                        title = "Error";

                    MenuManager.Instance.MessageBox(text, title, MessageType.Okay, null, null);
                }
            }
        }
    }
}
