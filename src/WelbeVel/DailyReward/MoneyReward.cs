/*
 * Defines a reward that grants cash. Generation rolls an amount and a priority, and claiming
 * spawns a cash feedback effect from the slot's icon before reporting back through the callback.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class MoneyReward : RewardBase
    {
        #region Variables

        [Header("Money Reward")]
        [SerializeField]
        [TermsPopup]
        protected string _name = "Daily Rewards/Daily Rewards Title";

        [SerializeField]
        protected Sprite _icon;

        [Header("Amount")]
        public MinMaxInt AmountMinMax;

        public int RewardPriority;

        #endregion

        public override string Name
        {
            get { return I2.Loc.ScriptLocalization.Get(_name); }
        }

        public override Sprite Icon
        {
            get { return _icon; }
        }

        public override float ImageScale
        {
            get { return 0.6f; }
        }

        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callBack)
        {
            // The effect carries ItemAmount as its amount but spawns at most 20 pieces, 0.1 s
            // apart, with no spread.
            FeedBackManager.spawnFeedback(new FeedBackInfo().setType(FeedBackInfo.FeedBackType.Cash).setStartPosition(UIWorldPos).setSpeed(40).setAmount((ulong)data.ItemAmount).setCurveLeft().setCurveOffsetX(5).setCurveOffsetY(3).setSpread(0).setLimitFeedback(true).setLimitAmount(20).setTimeBetweenDeploy(0.1f));
            // callBack runs one second later on scaled time, since no SetUpdate is applied.
            DOVirtual.DelayedCall(1, callBack.Invoke);
        }
        
        public override GeneratedRewardSaveData GenerateRewards()
        {
            // Integer Random.Range excludes Max, so Min 10 and Max 20 give 10 to 19.
            GeneratedRewardSaveData data = new GeneratedRewardSaveData()
            {
                id = id,
                ItemAmount = Random.Range(AmountMinMax.Min, AmountMinMax.Max)
            };

            // Priority scales with the roll: 15 times a RewardPriority of 3 gives 45, and random
            // rewards are sorted by this ascending.
            data.RewardPriority = data.ItemAmount * RewardPriority;

            return data;
        }
    }
}
