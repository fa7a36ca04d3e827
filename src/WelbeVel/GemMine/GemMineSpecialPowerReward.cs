/*
 * Reward asset that grants a random number of one special power plus random gold. GenerateRewards
 * rolls both amounts into a new save record tagged with this asset's id. ClaimReward adds the item
 * amount to the account's SpecialPowerAmounts for SpecialType and saves the account. It then
 * starts the gold feedback after a delay and invokes the callback later still.
 */
using DG.Tweening;
using UnityEngine;
 
using WelbeVel.Tools;
 

namespace WelbeVel.GemMine
{
    public class GemMineSpecialPowerReward : GemMineRewardBase
    {
        [Header("Gem Reward")]
        [SerializeField]
        protected string _name = "SpecialPower";
        [SerializeField]
        protected Sprite _icon;
        public SpecialType SpecialType;
   
        

        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public MinMaxInt GoldMinMax;

        public override string Name
        {
            get { return _name; }
        }

        public override Sprite Icon
        {
            get { return _icon; }
        }

        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callBack)
        {
            Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType] += data.ItemAmount;
            Singleton<Account>.Instance.AccountChanged();
            Singleton<Account>.Instance.Save();
            // Gold feedback starts after 0.2, and the callback runs 2.5 after that delay
            // completes, about 2.7 after the claim.
            DOVirtual.DelayedCall(0.2f, () => { ClaimGoldReward(data, UIWorldPos); })
                .OnComplete(() =>
                {
                    DOVirtual.DelayedCall(2.5f, callBack.Invoke);
                });
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData();
            data.id = id;
            // The int overload of Random.Range excludes Max, so AmountMinMax 1..3 yields 1 or 2.
            data.ItemAmount = Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            data.GoldAmount = Random.Range(GoldMinMax.Min, GoldMinMax.Max);
            // The item amount dominates the sort key. For example, 2 items and 50 gold give 250,
            // which sorts after 1 item with 99 gold (199).
            data.RewardPriority = data.ItemAmount * 100 + data.GoldAmount;
            return data;
        }
    }
}
