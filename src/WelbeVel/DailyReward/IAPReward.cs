/*
 * Defines a reward that unlocks one specific ship instead of adding an amount. Claiming writes
 * default unlocked stats for that ship to player prefs and saves them. If the shop garage menu
 * exists, it also marks the ship purchased and refreshes its stats. Generation still rolls an
 * amount and a priority like the other rewards.
 */
using UnityEngine;
using System;
using I2.Loc;
using WelbeVel.Tools;
using DG.Tweening;
using WelbeVel.Garage;
using WelbeVel.Serialize;

namespace WelbeVel.DailyReward
{
    public class IAPReward : RewardBase
    {
        #region Variables

        [Header("Tank Reward")]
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

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
			// ItemAmount plays no part in the claim; the stats start from defaults with Unlocked
			// set.
			ShipStats stats = CharacterShip.CreateDefaultShipsStats (true);
			stats.Unlocked = true;
			SecurePlayerPrefs.SetString ("German_PanzerIV_Stats", SerializeToString.XmlSerializeToString(stats));
			ZPlayerPrefs.Save ();
			GarageMenu garageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance ("Shop");
			// The garage update runs only when the shop instance exists and lists this ship.
			if (garageMenu != null) {
				int index = garageMenu.Items.FindIndex (x => x.ShipID == "German_PanzerIV");
				if (index != -1) {
					garageMenu.ItemPurchased (index);
					garageMenu.Items [index].ShipStatsChanged ();
				}
			}
			// callBack runs one second later on scaled time.
			DOVirtual.DelayedCall(1, callBack.Invoke);
		}
        
        /// <summary>
        /// The roll is still shown as the slot's amount text through GetItemAmount.
        /// </summary>
        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData()
            {
                id = id,
                ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max)
            };

            data.RewardPriority = data.ItemAmount * RewardPriority;

            return data;
        }
    }
}
