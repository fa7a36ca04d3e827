/*
 * ScriptableObject listing fixed per-day rewards and a pool of random rewards, and building a
 * rolled set from them. GenerateRewards takes eligible day rewards first, then tops up with random
 * picks sorted by RewardPriority. GetReward maps a saved id back to its asset, searching Days
 * before RandomRewards. ClaimReward forwards to that asset and then marks the data Collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 

namespace WelbeVel.GemMine
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "GemMine Rewards", menuName = "WelbeVel/GemMine Rewards", order = 1)]
    public class GemMineRewardsData : ScriptableObject
    {
        public List<GemMineRewardBase> Days = new List<GemMineRewardBase>();
        public List<GemMineRewardBase> RandomRewards = new List<GemMineRewardBase>();

        public virtual GeneratedRewardSaveData[] GenerateRewards(int day, int total)
        { 
            List<GeneratedRewardSaveData> items = new List<GeneratedRewardSaveData>();

            // The loop takes Days from index day up to min(total, Days.Count) - 1 and skips
            // rewards that cannot generate. With day 1, total 4 and 6 days it covers indices 1-3.
            // A day at or past that cap contributes nothing.
            for (int i = day; i < Mathf.Min(total,Days.Count); i++)
            {
                if (Days[i].CanGenerateRewards())
                {
                    items.Add(Days[i].GenerateRewards());
                }
            }
            
            List<GeneratedRewardSaveData>  items2 = new List<GeneratedRewardSaveData>();
            // Random picks fill the set up to total; with 3 day items and total 4, one is drawn.
            // RandomRewards has to be non-empty whenever this loop runs.
            for (int i = items.Count; i < total; i++)
            {
                int ran = Mathf.Min(UnityEngine.Random.Range(0, RandomRewards.Count),RandomRewards.Count - 1);
                items2.Add(RandomRewards[ran].GenerateRewards());
            }
            // Only the random picks are sorted, ascending by RewardPriority, and they always come
            // after the day rewards.
            items2 = items2.OrderBy(x => x.RewardPriority).ToList();
            items.AddRange(items2);
            
            return items.ToArray();
        }

        public virtual GemMineRewardBase GetReward(GeneratedRewardSaveData saveData)
        {
            if (saveData != null)
            {
                return GetReward(saveData.id);
            }

            return null;
        }

        public virtual GemMineRewardBase GetReward(string id)
        {
            GemMineRewardBase dayReward = Days.Find(a => a.id == id);
            if (dayReward == null)
            {
                dayReward = RandomRewards.Find(a => a.id == id);
            }

            return dayReward;
        }

        public virtual void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
           
            // Already-collected data is left unchanged, and the callback is not invoked.
            if (data.State != RewardState.Collected)
            {
                var reward = GetReward(data);
                if (reward != null)
                {
                    reward.ClaimReward(data, UIWorldPos,callBack.Invoke);
                }

                // State becomes Collected as soon as the asset's ClaimReward returns, even if that
                // asset invokes the callback later.
                data.State = RewardState.Collected;
            }
            
        } 
        
    }
}
