/*
 * Holds the reward definitions for scripted days and a pool of random rewards, and turns them into
 * per-slot save entries. GenerateRewards fills a cycle first from Days by absolute day index, then
 * tops it up with random picks sorted by priority. GetReward maps a saved entry back to its
 * definition by id, and ClaimReward hands the claim to that definition.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using WelbeVel.Serialize;

namespace WelbeVel.DailyReward
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "WelbeVel/Daily Rewards Data", fileName = "Daily Rewards Data")]
    public class DailyRewardsData : ScriptableObject
    {
        #region Variables

        public List<RewardBase> Days = new List<RewardBase>();

        public List<RewardBase> RandomRewards = new List<RewardBase>();

        #endregion

        /// <summary>
        /// Example: with 3 entries in Days, day 0 and total 6 give Days 0 to 2 followed by 3 random
        /// rewards, while day 6 skips Days entirely and gives 6 random rewards. Entries whose
        /// CanGenerateRewards returns false are dropped, and random ones fill their places.
        /// </summary>
        public virtual GeneratedRewardSaveData[] GenerateRewards(int day, int total)
        {
            List<GeneratedRewardSaveData> generated = new List<GeneratedRewardSaveData>();

            for (int i = day, j = Mathf.Min(day + total, Days.Count); i < j; i++)
            {
                if (Days[i].CanGenerateRewards())
                {
                    generated.Add(Days[i].GenerateRewards());
                }
            }

            List<GeneratedRewardSaveData> randomRewards = new List<GeneratedRewardSaveData>();

            for (int i = generated.Count; i < total; i++)
            {
                int k = Mathf.Min(Random.Range(0, RandomRewards.Count), RandomRewards.Count - 1);
                randomRewards.Add(RandomRewards[k].GenerateRewards());
            }

            //sort random rewards
            randomRewards = randomRewards.OrderBy(x => x.RewardPriority).ToList();

            // Scripted days stay first and in order; only the random tail is reordered, lowest
            // RewardPriority first.
            generated.AddRange(randomRewards);

            return generated.ToArray();
        }

        public virtual RewardBase GetReward(GeneratedRewardSaveData saveData)
        {
            if (saveData != null)
            {
                return GetReward(saveData.id);
            }

            return null;
        }

        /// <summary>
        /// Days is searched before RandomRewards, so if both hold the same id the Days entry wins.
        /// </summary>
        public virtual RewardBase GetReward(string id)
        {
            RewardBase reward = Days.Find(a => a.id == id);

            if (reward == null)
            {
                reward = RandomRewards.Find(a => a.id == id);
            }

            return reward;
        }

        /// <summary>
        /// State becomes Collected right away, before the reward's delayed callback runs, so a
        /// repeated call does not claim again; if no definition matches, callBack is never called.
        /// </summary>
        public virtual void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callBack)
        {
            if (data.State != RewardState.Collected)
            {
                var reward = GetReward(data);

                if (reward != null)
                {
                    reward.ClaimReward(data, UIWorldPos, callBack.Invoke);
                }

                data.State = RewardState.Collected;
            }
        }
    }
}
