/*
 * Wheel slot that pays hard currency; SetValue scales its input down by 100 and clamps it between
 * 1 and a cap.
 */
using I2.Loc;
using UnityEngine;

using WelbeVel.IAP.UI;

namespace WelbeVel.SpinTheWheel
{
    public class IAPCurrencyWheelItem : WheelItemBase 
	{
		[Header("Money")]
		public int Amount = 50;

		public float Modifier = 1f;
		public float MaxAmount = -1f;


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
				return Amount + " x";
			}
		}

		public override void GetReward()
        {
            Singleton<Account>.Instance.HardCurrency += Amount;
        }

        public override void SetValue(float value)
        {
			// -1 marks an unset cap; the first call fixes it at 25 × Modifier, and later calls
			// keep that cap.
			if(MaxAmount == -1) {
				MaxAmount = 25 * Modifier;
			}

			// Example with Modifier 1: 1500 gives 15, 5000 is capped at 25, and 50 gives 0.5,
			// which is raised to the floor of 1.
			Amount = Mathf.RoundToInt(Mathf.Clamp(value * Modifier / 100, 1f, MaxAmount));
        }

    }
}
