/*
 * Contract tying a daily reward model, view and service together; Init sets the day count and both
 * reset rules, OnRewarded passes an int and OnRewardedResult a bool.
 */
using System;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;

namespace WelbeVel.GamerServices.DailyReward.Controller
{
    public interface IDailyRewardController
    {
        IDailyRewardModel Model { get; set; }
        IDailyRewardView View { get; set; }
        IDailyRewardService Service { get; set; }
        event Action<int> OnRewarded;
        event Action<bool> OnRewardedResult;
        void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays);
    }
}
