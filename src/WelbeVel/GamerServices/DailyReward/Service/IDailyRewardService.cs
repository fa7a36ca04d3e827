/*
 * Contract the controller uses to persist the reward day and last reward time, read the check time
 * and test connectivity.
 */
using System;

namespace WelbeVel.GamerServices.DailyReward.Service
{
    public interface IDailyRewardService
    {
        Utility.ILoadSave LoadSave { get; set; }

        int LoadCurrentDay();

        void SaveCurrentDay(int day);

        DateTime LoadLastRewardedDay();

        void SaveLastRewardedDay(DateTime time);

        DateTime GetSecureTime();

        bool CheckInternetConnectivity();

    }
}
