/*
 * Wheel slot that adds Amount to the account's hard currency when won; SetValue rescales Amount by
 * Modifier.
 */
using I2.Loc;
using UnityEngine;


namespace WelbeVel.SpinTheWheel
{
    public class HardCurrencyWheelItem : WheelItemBase 
	{
		[Header("Money")]
		public int Amount = 50;

		public float Modifier = 1f;
		
		public override string PopupMessage
		{
			get
			{
				if (!string.IsNullOrEmpty(LocalisedID))
					return Amount + " " + ScriptLocalization.Get(LocalisedID);
				
				return Amount + " " + singleItemName;
			}
		}

		public override string ItemName
		{
			get
			{
				// The label is only the count and " x", without the item name.
				return Amount + " x";
			}
		}

		public override void GetReward()
        {
            Singleton<Account>.Instance.HardCurrency += Amount;
        }

        public override void SetValue(float value)
        {
			// Example: a value of 40 with Modifier 1.5 gives 60.
			Amount = Mathf.RoundToInt(value * Modifier);
            OnLanguageChanged();
        }

    }
}
