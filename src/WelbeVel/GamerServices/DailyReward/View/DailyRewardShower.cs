/*
 * Briefly activates the mediator's GameObject so its Awake builds the reward system, and switches
 * it off again in Start. A second later it opens the reward menu when a reward looks due.
 */
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.GamerServices.DailyReward.View
{
    public class DailyRewardShower : MonoBehaviour
    {
        [MenuName]
        public string RewardMenu;
        public DailyRewardMediator DWM;

        void Awake()
        {
            DWM.gameObject.SetActive(true);
            // Invoke finds AwakePanel by name, so renaming it stops the call without any error.
            this.Invoke("AwakePanel", 1);
        }

        // Use this for initialization
        void Start()
        {
            DWM.gameObject.SetActive(false);    
        }

        private bool CheckDays()
        {
            // With MaxDays 0, as after a model Reset, the loop never runs and every day counts as
            // claimed.
            for (int i = 0; i < DWM.model.MaxDays; i++)
            {
                if (DWM.model.RewardClaimed(i) == false)
                {
                    return false;
                }
            }
            return true;
        }

        private void AwakePanel()
        {
            
            bool checkIfDaysToOpenMenu = CheckDays(); // Called so we don't call the CheckDays function twice..
            if ((DWM.model.SecureTime - DWM.model.LastRewardedTime).Days > 0 && checkIfDaysToOpenMenu == false)
            {
                MenuManager.Instance.OpenMenu(RewardMenu);
            }
        }
    }
}
