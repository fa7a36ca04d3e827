/*
 * Runs the daily reward cycle on top of a model, view and service. All three must be assigned, and
 * the service given a LoadSave, before Init is called. Init copies the settings into the model,
 * loads the saved day and last reward time, and stamps the clock. A due reward is then granted at
 * once by advancing the day and raising OnRewardedResult and OnRewarded. Afterwards, TimeEvents
 * clock checks refresh the view, and claim clicks from the view go straight to the model.
 */
using Model = WelbeVel.GamerServices.DailyReward.Model;
using System;
using UnityEngine;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.TimeTools;

namespace WelbeVel.GamerServices.DailyReward.Controller
{
    public class DailyRewardController : IDailyRewardController
    {
        private Model.IDailyRewardModel model;

        private View.IDailyRewardView view;

        private Service.IDailyRewardService service;

        /// <summary>
        /// Set by Init from CheckRewardResult and cleared by SetRewarded; OnTimeCheck reads it
        /// without recomputing it.
        /// </summary>
        private bool rewardAvailable;

        private bool DEBUG;

        public Model.IDailyRewardModel Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
            }
        }

        public IDailyRewardView View
        {
            get
            {
                return view;
            }

            set
            {
                view = value;
            }
        }

        public Service.IDailyRewardService Service
        {
            get
            {
                return service;
            }

            set
            {
                service = value;
            }
        }

        public bool RewardAvailable
        {
            get
            {
                return rewardAvailable;
            }

            set
            {
                rewardAvailable = value;
            }
        }

        public event Action<bool> OnRewardedResult;

        public event Action<int> OnRewarded;

        public void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays)
        {
            model.ResetAfterAbscence = resetAfterAbscence;
            model.ResetAfterMaxDays = resetAfterMaxDays;
            model.MaxDays = maxDays;

            // Load must come before the check, which compares the loaded day and time with the
            // clock.
            Load();


            if (CheckSecureTime())
            {
                rewardAvailable = CheckRewardResult();
                UpdateView();
                // A due reward is granted right away: ShowAvailable calls CheckForReward, which
                // repeats the check with the same stamped time.
                if (rewardAvailable)
                {
                    ShowAvailable();
                }
            }

            view.ClaimReward += model.ClaimReward;
            TimeEvents.OnCheckResult += OnTimeCheck;
        }

        private void OnTimeCheck(HourCheckResult hourCheckResult)
        {
            if (CheckSecureTime())
            {
                UpdateView();
                if (rewardAvailable)
                {
                    ShowAvailable();
                }
            }
        }

        private bool onlyOnce = true;

        /// <summary>
        /// OnRewardedResult fires before SetRewarded, so listeners hear true before OnRewarded
        /// brings the new day.
        /// </summary>
        public void CheckForReward()
        {
            if (CheckRewardResult())
            {
                onRewardedResult(true);
                SetRewarded();
            }
            else
            {
                onRewardedResult(false);
            }
        }

        /// <summary>
        /// Saves the cleared day 0 together with the current SecureTime as the last reward time.
        /// </summary>
        public void Reset()
        {
            model.Reset();
            Save();
        }

        public void UpdateView()
        {
            this.view.UpdateView();
        }

        public void Load()
        {
            model.CurrentDay = service.LoadCurrentDay();
            model.LastRewardedTime = service.LoadLastRewardedDay();
        }

        /// <summary>
        /// The stored last reward time is SecureTime, stamped by the latest check, not
        /// model.LastRewardedTime.
        /// </summary>
        public void Save()
        {
            service.SaveCurrentDay(model.CurrentDay);
            service.SaveLastRewardedDay(model.SecureTime);
        }


        private void ShowAvailable()
        {
            CheckForReward();
            view.ShowAvailable();
        }

        private bool CheckSecureTime()
        {
            model.SecureTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// With MaxDays 7, day 5 becomes 6 and is saved. Day 6 becomes 7, fails 7 &lt; 7 and is not
        /// saved here, and Reset stores day 0 only when ResetAfterMaxDays is set.
        /// </summary>
        private void SetRewarded()
        {
            model.CurrentDay++;
            // The reward of this check is granted, so a later time check does not grant it again.
            rewardAvailable = false;
            onRewarded(model.CurrentDay);
            
            if (model.CurrentDay < model.MaxDays)
            {
                Save();
            }

            if (model.ResetAfterMaxDays && model.CurrentDay >= model.MaxDays)
            {
                Reset();
            }
        }

        private void onRewarded(int day)
        {
            if (OnRewarded != null)
            {
                OnRewarded.Invoke(day);
            }
        }

        private void onRewardedResult(bool result)
        {
            if (OnRewardedResult != null)
            {
                OnRewardedResult.Invoke(result);
            }
        }

        /// <summary>
        /// Day 0 always qualifies, a positive day with LastRewardedTime still DateTime.MinValue
        /// does not, and a negative day falls through to false. Otherwise TimeSpan.Days counts
        /// whole days, truncated: a reward at 20:00 yesterday and a check at 21:00 today gives 1,
        /// which is due. A gap of 23 hours gives 0, and a clock set back gives a negative count;
        /// neither is due.
        /// </summary>
        private bool CheckRewardResult()
        {
            if (DEBUG)
                Debug.Log("DailyReward - @CheckForReward");

            if (model.CurrentDay == 0)
            {
                if (DEBUG)
                    Debug.Log("RewardDay = 0 so return true.");

                return true;
            }
            if (model.CurrentDay > 0) 
            {
                if (DEBUG)
                    Debug.Log("RewardDay is above 0, so look futher.");

                if (model.LastRewardedTime == DateTime.MinValue)
                {
                    if (DEBUG)
                        Debug.Log("LastRewardedTime is DateTime.MinValue, so nothing changed. Return false for now!");

                    return false;
                }
                else if (model.LastRewardedTime != DateTime.MinValue)
                {
                    if (DEBUG)
                        Debug.Log("LastRewardedTime is not DateTime.MinValue, so look futher.");

                    TimeSpan difference = (model.SecureTime - model.LastRewardedTime);

                    Debug.Log(difference.Days);

                    if (DEBUG)
                        Debug.Log("ResetAfterAbsence is true, so check the difference between the two days: " + difference);

                    // Two or more whole days away with ResetAfterAbscence wipes and saves progress
                    // and still returns false; CurrentDay is then 0, so the next check qualifies.
                    if (model.ResetAfterAbscence && difference.Days >= 2)
                    {
                        if (DEBUG)
                            Debug.Log("Difference is more then 2, so its more then 1 day! Reset progress and reward day one again.");

                        Reset();    
                        return false;
                    }
                    else if (difference.Days > 0)
                    {
                        if (DEBUG)
                            Debug.Log("Difference is less then 2, so its whithin 1 day!");

                        return true;
                    }
                }
            }
            if (DEBUG)
                Debug.Log("Don't qualify for a reward!");
            return false;
        }
    }
}
