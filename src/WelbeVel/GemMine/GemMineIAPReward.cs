/*
 * Defines a gem mine reward that grants a ship when claimed. It creates default stats for the
 * ship, marks them unlocked and stores them, then tells the shop menu registered as "Shop", if
 * present, that the matching item was purchased. It then pays the rolled gold through the base
 * class on the same delayed schedule as GemMineGemReward, and it generates its amounts and
 * priority the same way.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.Garage;
using WelbeVel.Tools;

namespace WelbeVel.GemMine
{
    public class GemMineIAPReward : GemMineRewardBase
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
            return true;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            ShipStats stats = CharacterShip.CreateDefaultShipsStats(true);

            stats.Unlocked = true;

            // The stats are stored as XML under the ship's key and ZPlayerPrefs.Save is called at
            // once, so the unlock is written even when no shop menu is found.
            SecurePlayerPrefs.SetString("German_Panther_Stats", SerializeToString.XmlSerializeToString(stats));

            ZPlayerPrefs.Save();

            var shop = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");

            if (shop != null)
            {
                // FindIndex returns -1 when no shop item has this ship ID, and then only the
                // stored stats change.
                int index = shop.Items.FindIndex(x => x.ShipID == "German_Panther");

                if (index != -1)
                {
                    shop.ItemPurchased(index);
                    shop.Items[index].ShipStatsChanged();
                }
            }

            // Gold is paid 2.5 s later and the callback runs 2.5 s after that, both independent of
            // the time scale.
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

            // The item amount counts 100 times as much as gold, so 1 item with 40 gold gives 140.
            outData.RewardPriority = outData.ItemAmount * 100 + outData.GoldAmount;

            return outData;
        }
    }
}
