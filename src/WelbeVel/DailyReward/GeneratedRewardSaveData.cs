/*
 * One generated reward slot as saved: the definition id, the rolled amount and priority, and a
 * claim state that starts Locked.
 */
using System;
using System.Runtime.Serialization;

namespace WelbeVel.DailyReward
{
    [Serializable]
    [DataContract]
    public class GeneratedRewardSaveData
    {
        [DataMember]
        public string id;
        [DataMember]
        public int ItemAmount;

        [DataMember]
        public float RewardPriority;

        [DataMember]
        public RewardState State = RewardState.Locked;
    }
}
