/*
 * A view that opens the reward menu shortly after it starts when the day just reached still has an
 * unclaimed reward. Its update and reward hooks do nothing, and Instance holds the most recently
 * awakened one.
 */
using UnityEngine;
using WelbeVel.UI;
using System;
using DG.Tweening;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.Garage;
using WelbeVel.Serialize;

namespace WelbeVel.GamerServices.DailyReward.View
{
    public class DailyRewardMessage : MonoBehaviour, IDailyRewardView
    {

        private Model.IDailyRewardModel model;

        public float DelayedCall = 2;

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

        public static DailyRewardMessage Instance;

        public event System.Action<int> ClaimReward;

        void Start()
        {
            // SetUpdate(true) runs the delay on unscaled time, so with timeScale 0 the menu still
            // opens after DelayedCall seconds.
            DOVirtual.DelayedCall(DelayedCall, OnMenuLoaded).SetUpdate(true);
        }

        [MenuName]
        public string RewardMenu;

        void OnMenuLoaded()
        {
            
            // Model must be assigned by then. Example: CurrentDay 1 after the first grant checks
            // flag 0.
            if (model.CurrentDay > 0 && !Model.RewardClaimed(model.CurrentDay - 1))
            {
                if(!Model.RewardClaimed(model.CurrentDay - 1))
                {
                    MenuManager.Instance.OpenMenu(RewardMenu);
                }
            }
        }
        
        public void SetRewards(RewardModel[] rewardModel)
        {

        }

        public void ShowAvailable()
        {

        }

        public void UpdateView()
        {

        }

        private void Awake()
        {
            Instance = this;
        }
    }

}
