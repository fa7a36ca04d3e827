/*
 * Wheel slot that rewards extra spins on a DailySpin: either the fixed Amount or a random count
 * drawn when the reward is granted.
 */
using I2.Loc;
using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
	public class FreeSpinWheelItem : WheelItemBase {

		[Header("Free Spin")]
		public DailySpin SpinTheWheelObject;

		public bool UseRandomAmount = true;
		public int Amount = 3;

		private int randomItem;

		public override string PopupMessage
		{
			get
			{
				return randomItem + " " + ScriptLocalization.Get("Daily Spins/Free Spins Reward");
			}
		}

		public override string ItemName
		{
			get
			{
				return ScriptLocalization.Get("Daily Spins/Free Spins Reward");
			}
		}

		public override void GetReward()
		{
			// Example: Amount 3 draws a float in [1, 3] and rounds it to 1, 2 or 3. PopupMessage
			// reads 0 until a reward has been drawn.
			randomItem = !UseRandomAmount ? Amount : Mathf.RoundToInt(Random.Range(1f, (float)Amount));

			if(SpinTheWheelObject != null) {

				SpinTheWheelObject.AddFreeSpin(randomItem);
			}else{
				Debug.LogError("Spin The Wheel Object is NULL");
			}
		}
	}
}
