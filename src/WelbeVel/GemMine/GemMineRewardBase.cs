/*
 * Abstract ScriptableObject base for one kind of gem-mine reward. A subclass says whether it can
 * produce rewards, rolls a GeneratedRewardSaveData, and pays that data out on claim with a
 * completion callback. The rolled data, not the asset, carries the amounts, so the display helpers
 * take the data; by default they fall back to the asset's Icon and Name and print ItemAmount.
 * ClaimGoldReward spawns gold feedback for the data's GoldAmount from a UI world position.
 */
using UnityEngine;

namespace WelbeVel.GemMine
{
    public abstract class GemMineRewardBase : ScriptableObject
    {
        /// <summary>
        /// GemMineRewardsData finds the asset for a saved reward by comparing this value, through
        /// id, with the saved record's id.
        /// </summary>
        [SerializeField]
        [Tools.UniqueIdentifier]
        protected string _id;

        public abstract bool CanGenerateRewards();

        public virtual string id
        {
            get { return _id; }
        }

        public abstract GeneratedRewardSaveData GenerateRewards();

        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callback);

        public virtual Sprite Icon
        {
            get { return null; }
        }

        public virtual string Name
        {
            get { return string.Empty; }
        }

        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            return data.ItemAmount.ToString();
        }

        public virtual Sprite GetIcon(GeneratedRewardSaveData data)
        {
            return Icon;
        }

        public virtual string GetName(GeneratedRewardSaveData data)
        {
            return Name;
        }

        protected virtual void ClaimGoldReward(GeneratedRewardSaveData data, Vector3 UIWorldPos)
        {
            FeedBackManager.spawnFeedback(new FeedBackInfo().setType(FeedBackInfo.FeedBackType.Gold).setStartPosition(UIWorldPos).setSpeed(40).setAmount((ulong)data.GoldAmount).setCurveLeft().setCurveOffsetX(5).setCurveOffsetY(3).setSpread(0).setTimeBetweenDeploy(0.1f).setLimitFeedback(true).setLimitAmount(20));
        }
    }
}
