using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.GamerServices.DailyReward.Model;

namespace WelbeVel.GamerServices.DailyReward.View
{
    /// <summary>
    /// One day of the daily reward: shows its day, title and amount, and raises OnClick when the
    /// card that can be claimed today is pressed.
    /// </summary>
    public class DailyCard : MonoBehaviour
    {
        public int CardNumber;
        public string Titel;
        public int Ammount;

        public Text dayText;
        public Text titelText;
        public Text ammountText;
        public Button button;

        public UnityEvent OnClick;

        public IDailyRewardModel Model { get; set; }

        private void Awake()
        {
            button.onClick.AddListener(OnClick.Invoke);
        }

        public void SetPageText()
        {
            dayText.text = CardNumber.ToString();
            titelText.text = Titel;
            ammountText.text = Ammount.ToString();
        }

        public void SetButtonState(RewardState state)
        {
            // Only today's card can be claimed; claimed and later days are shown but not pressable.
            button.interactable = state == RewardState.Current;
        }
    }
}
