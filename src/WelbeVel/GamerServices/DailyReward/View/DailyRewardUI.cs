/*
 * A view built from a row of DailyCard objects. SetRewards fills one card per reward and hooks its
 * click, and UpdateView sets each card's state from the model. A click records the claim in the
 * model, whose OnRewardClaimed event the mediator routes back to UpdateView. It then grants the
 * reward through the account or by unlocking a ship.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.Garage;
using WelbeVel.UI;
using System;

namespace WelbeVel.GamerServices.DailyReward.View
{
    public class DailyRewardUI : MonoBehaviour, IDailyRewardView
    {
        public DailyCard[] dailyCards;

        private Model.IDailyRewardModel model;

        public Model.IDailyRewardModel Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
            }
        }

        public event System.Action<int> ClaimReward;

        public void SetRewards(RewardModel[] rewards)
        {
            // dailyCards needs at least as many entries as rewards; the card numbers shown start
            // at 1.
            for (int i = 0; i < rewards.Length; i++)
            {
                RewardModel reward = rewards[i];
                dailyCards[i].CardNumber = i + 1;

                dailyCards[i].Titel = reward.Name;
                dailyCards[i].Ammount = reward.Amount;
                dailyCards[i].SetPageText();

                // A for loop shares one variable across iterations, so without this copy every
                // listener would see rewards.Length instead of its own index.
                int tempInt = i;
                
                dailyCards[i].OnClick.AddListener(() => OnClick(tempInt, reward));
                
            }
        }

        public void OnClick(int index, RewardModel reward)
        {
            model.ClaimReward(index);
            // Types other than Money, Gold and Ship1 grant nothing beyond the recorded claim.
            switch (reward.RewardType)
            {
                case RewardType.Money:
                    Account.Instance.SoftCurrency = Account.Instance.SoftCurrency + reward.Amount;
                    break;
                case RewardType.Gold:
                    Account.Instance.HardCurrency = Account.Instance.HardCurrency + reward.Amount;
                    break;
                case RewardType.Ship1:
                    FreeShip1(reward.ShipName);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes unlocked default stats under ShipName + "_Stats" and saves them. Then, when a
        /// garage registered as "Shop" holds that ship, it marks it purchased there so the open
        /// shop matches the stored stats.
        /// </summary>
        public void FreeShip1(string ShipName)
        {
            ShipStats newStats = CharacterShip.CreateDefaultShipsStats(true);
            newStats.Unlocked = true;

            SecurePlayerPrefs.SetString(ShipName + "_Stats", Serialize.SerializeToString.XmlSerializeToString(newStats));
            ZPlayerPrefs.Save();
            GarageMenu garageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (garageMenu != null)
            {
                int index = garageMenu.Items.FindIndex(x => x.ShipID == ShipName);
                if(index != -1)
                {
                    garageMenu.ItemPurchased(index);
                    garageMenu.Items[index].ShipStatsChanged();
                }
            }
        }

        public void ShowAvailable()
        {
            UpdateView();
        }

        public void UpdateView()
        {
            // Example with CurrentDay 3 and only flag 0 claimed: card 0 is UnLocked, cards 1 and 2
            // are Current, and card 3 onward is Locked.
            for (int i = 0; i < dailyCards.Length; i++)
            {
                int day = model.CurrentDay - 1;

                dailyCards[i].Model = this.Model;

                if (model.RewardClaimed(i))
                {
                    dailyCards[i].SetButtonState(RewardState.UnLocked);
                }
                else if (day >= i)
                {
                    dailyCards[i].SetButtonState(RewardState.Current);
                }
                else
                {
                    dailyCards[i].SetButtonState(RewardState.Locked);
                }
            }
        }
    }
}
