/*
 * Wheel slot that adds a fixed Amount to the account's soft currency. Both the popup and the label
 * put the amount before the localized name, or before singleItemName when LocalisedID is empty.
 */
using I2.Loc;
using UnityEngine;


namespace WelbeVel.SpinTheWheel
{
    public class SoftCurrencyWheelItem : WheelItemBase 
	{
		[Header("Money")]
		public int Amount = 50;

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
				if (!string.IsNullOrEmpty(LocalisedID))
					return Amount + " " + ScriptLocalization.Get(LocalisedID);
				
				return Amount + " " + singleItemName;
			}
		}

		public override void GetReward()
        {
            Singleton<Account>.Instance.SoftCurrency += Amount;
        }
    }
}
