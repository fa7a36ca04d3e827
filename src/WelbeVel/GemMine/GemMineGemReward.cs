/*
 * Defines a gold-style gem mine reward. GenerateRewards rolls an item amount and a gold amount
 * from two configured ranges and derives a sort priority. ClaimReward later plays gold feedback
 * for the saved amount and pays out through the base class, with timed delays before it signals
 * completion.
 */
using System;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.GemMine
{
    public class GemMineGemReward : GemMineRewardBase
    {
        [Header("Gem Reward")]
        [SerializeField]
        protected string _name = "Gold";

        [SerializeField]
        protected Sprite _icon;

        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public MinMaxInt GoldMinMax;

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        public override Sprite Icon
        {
            get
            {
                return _icon;
            }
        }

        public override bool CanGenerateRewards()
        {
            // This reward is always eligible.
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // The feedback amount is ItemAmount cast to ulong.
            FeedBackManager.spawnFeedback(
                new FeedBackInfo()
                    .setType(FeedBackInfo.FeedBackType.Gold)
                    .setStartPosition(UIWorldPos)
                    .setSpeed(40)
                    .setAmount((ulong)data.ItemAmount)
                    .setCurveLeft()
                    .setCurveOffsetX(5)
                    .setCurveOffsetY(3)
                    .setSpread(0)
                    .setTimeBetweenDeploy(0.1f)
                    .setLimitFeedback(true)
                    .setLimitAmount(20)
            );

            // The payout runs 2.5 s after the claim and the callback 2.5 s after that; the final
            // true makes both delays ignore the time scale.
            DG.Tweening.DOVirtual.DelayedCall(2.5f, () =>
            {
                ClaimGoldReward(data, UIWorldPos);
            }, true).OnComplete(() => {
                DG.Tweening.DOVirtual.DelayedCall(2.5f, callBack.Invoke, true);
            });
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            var outData = new GeneratedRewardSaveData();

            outData.id = id;

            outData.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);

            outData.GoldAmount = UnityEngine.Random.Range(GoldMinMax.Min, GoldMinMax.Max);

            // The item amount dominates the priority: 3 items and 50 gold give 350, which ranks
            // above 2 items and 99 gold at 299.
            outData.RewardPriority = outData.ItemAmount * 100 + outData.GoldAmount;

            return outData;
        }
    }
}
