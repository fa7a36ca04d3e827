/*
 * Serializable record of one rolled reward: its asset id, amounts, sort priority and claim state.
 */
using WelbeVel.Utility;

namespace WelbeVel.GemMine
{
    [System.Serializable]
    public class GeneratedRewardSaveData
    {
        public string id;
        public int ItemAmount;
        public int GoldAmount; 
        public float RewardPriority;
        public RewardState State;
        
        
    }

}
