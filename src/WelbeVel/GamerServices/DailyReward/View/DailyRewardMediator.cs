/*
 * Builds and wires the daily reward pieces when its GameObject wakes: a new controller, model and
 * service, plus the view found on the same GameObject. The Rewards array sets MaxDays and is
 * handed to the view, while the two reset flags go to the controller. The model is initialised
 * before the controller. OnEnable and OnDisable attach and detach the controller and claim events.
 */
using UnityEngine;
using WelbeVel.GamerServices.DailyReward.Model;

namespace WelbeVel.GamerServices.DailyReward.View
{
    public class DailyRewardMediator : MonoBehaviour
    {
        private Controller.IDailyRewardController controller;

        internal Model.IDailyRewardModel model;

        private View.IDailyRewardView view;

        private Service.IDailyRewardService service;

        private Utility.ILoadSave LoadSave;

        public bool ResetAfterAbscence;

        public bool ResetAfterMaxDays;

        public RewardModel[] Rewards;

        protected virtual void Awake()
        {
            //Create controller, model, view and service.
            controller = new Controller.DailyRewardController();
            model = new DailyRewardModel();
            // GetComponent finds the view only on this GameObject, and Rewards must be assigned
            // before Awake since its length is read.
            view = GetComponent<IDailyRewardView>();
            service = new Service.DailyRewardService();

            model.MaxDays = Rewards.Length;

            //Construct the MVC
            controller.Model = model;
            controller.View = view;
            controller.Service = service;
            view.Model = model;

            //Assign the rewards
            view.SetRewards(Rewards);

            //Assign the loadsave of choice.
            service.LoadSave = new Utility.PlayerPrefsLoadSave();

            //Add the call backs
            DailyRewardModel.OnRewardClaimed += view.UpdateView;

            //Init the logic of the reward system.
            model.Init();
            controller.Init(Rewards.Length, ResetAfterAbscence, ResetAfterMaxDays);
        }

        protected virtual void OnEnable()
        {
            if (controller != null)
            {
                controller.OnRewarded += controller_OnRewarded;
                controller.OnRewardedResult += controller_OnRewardedResult;
                // Awake already subscribed the view and runs before the first OnEnable; removing
                // first keeps a single subscription, so the view does not refresh twice per claim.
                DailyRewardModel.OnRewardClaimed -= view.UpdateView;
                DailyRewardModel.OnRewardClaimed += view.UpdateView;
            }
        }

        protected virtual void OnDisable()
        {
            if (controller != null)
            {
                controller.OnRewardedResult -= controller_OnRewardedResult;
                controller.OnRewarded -= controller_OnRewarded;
                DailyRewardModel.OnRewardClaimed -= view.UpdateView;
            }

            // Counts days before CurrentDay whose reward was never claimed; CurrentDay 3 with only
            // day 0 claimed gives 2.
            int loss = 0;
            for (int i = 0; i < model.CurrentDay; i++)
            {
                if(!model.RewardClaimed(i))
                {
                    loss++;
                }
            }
        }

        #region Controller Calls

        private void controller_OnRewarded(int day)
        {

        }

        private void controller_OnRewardedResult(bool result)
        {

        }
        #endregion

    }
}
