/*
 * Contract for the daily reward screen: holds a model, takes reward data, refreshes, and raises
 * ClaimReward with an int.
 */
using System;
using WelbeVel.GamerServices.DailyReward.Model;

namespace WelbeVel.GamerServices.DailyReward.View
{
    public interface IDailyRewardView
    {
        event Action<int> ClaimReward;
        IDailyRewardModel Model { get; set; }
        void UpdateView();
        void ShowAvailable();
        void SetRewards(RewardModel[] rewards);
    }
}
