/*
 * Holds the daily reward state the controller reads and writes: the day counter, its limit, the
 * two reset flags, the clock stamp of the latest check and the last reward time. It also keeps one
 * claimed flag per day, persisted as XML in SecurePlayerPrefs apart from the day counter. The
 * static OnRewardClaimed event is shared by every instance. ClaimReward and LoadData raise it, and
 * Init subscribes UpdateRewards, so each raise also reloads the flags from storage.
 */
using System;
using UnityEngine;

namespace WelbeVel.GamerServices.DailyReward.Model
{
    [Serializable]
    public class DailyRewardModel : IDailyRewardModel 
    {
        private int currentDay;

        private int maxDays;

        private bool resetAfterAbsence;

        private bool resetAfterMaxDays;

        private DateTime secureTime;
        private DateTime lastRewardedTime;

        private bool[] claimedRewards;

        public static Action OnRewardClaimed;

        public int CurrentDay
        {
            get
            {
                return currentDay;
            }

            set
            {
                currentDay = value;
            }
        }

        public int MaxDays
        {
            get
            {
                return maxDays;
            }

            set
            {
                maxDays = value;
            }
        }

        public DateTime SecureTime
        {
            get
            {
                return secureTime;
            }

            set
            {
                secureTime = value;
            }
        }

        public DateTime LastRewardedTime
        {
            get
            {
                return lastRewardedTime;
            }

            set
            {
                lastRewardedTime = value;
            }
        }

        public bool ResetAfterAbscence
        {
            get
            {
                return resetAfterAbsence;
            }

            set
            {
                resetAfterAbsence = value;
            }
        }

        public bool ResetAfterMaxDays
        {
            get
            {
                return resetAfterMaxDays;
            }

            set
            {
                resetAfterMaxDays = value;
            }
        }

        /// <summary>
        /// MaxDays must be set first, since a null deserialization result falls back to an array of
        /// MaxDays false flags.
        /// </summary>
        public void Init()
        {
            OnRewardClaimed += UpdateRewards;
            LoadData();
        }

        private void OnDisable()
        {
            OnRewardClaimed -= UpdateRewards;
        }

        protected void UpdateRewards()
        {
            claimedRewards = Serialize.SerializeToString.XmlDeserializeFromString<bool[]>(SecurePlayerPrefs.GetString("claimedRewards")) ?? new bool[maxDays];
        }

        public void LoadData()
        {
            UpdateRewards();
            if (OnRewardClaimed != null)
                OnRewardClaimed();
        }


        /// <summary>
        /// Besides the day and time, this zeroes MaxDays and clears both reset flags, which stay so
        /// until the controller's Init sets them again; claimed flags are left as they are.
        /// </summary>
        public void Reset()
        {
            currentDay = 0;
            lastRewardedTime = DateTime.MinValue;
            maxDays = 0;
            resetAfterAbsence = false;
            resetAfterMaxDays = false;
        }

        /// <summary>
        /// Resizing keeps existing flags and pads with false or cuts to MaxDays: 5 stored flags and
        /// MaxDays 7 give 7 flags, the last two false. An index at or past the end is ignored, yet
        /// the array is still saved and the event still raised.
        /// </summary>
        public virtual void ClaimReward(int index)
        {
            if(claimedRewards == null)
            {
                claimedRewards = new bool[maxDays];
            }
            if(claimedRewards.Length != maxDays)
            {
                Array.Resize(ref claimedRewards, maxDays);
            }

            if (index < claimedRewards.Length)
            {
                claimedRewards[index] = true;
            }
            
            SecurePlayerPrefs.SetString("claimedRewards", Serialize.SerializeToString.XmlSerializeToString(claimedRewards));

            if (OnRewardClaimed != null)
                OnRewardClaimed();
        }

        /// <summary>
        /// Returns false while no flags have been loaded or claimed; otherwise the index must lie
        /// within the stored array.
        /// </summary>
        public virtual bool RewardClaimed(int index)
        {
            if(claimedRewards == null)
            {
                return false;
            }
            return claimedRewards[index];
        }
    }

    /// <summary>
    /// One day's reward as listed in the mediator's Rewards; ShipName is only read when RewardType
    /// is Ship1.
    /// </summary>
    [Serializable]
    public class RewardModel
    {
        public string Name;

        public int Amount;

        public string ShipName;

        public RewardType RewardType;
    }
}
