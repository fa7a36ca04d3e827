/*
 * Wheel slot whose prize is an in-app product. Awake looks up ProductId through IAPManager and
 * uses the product's title and sprite for display; winning runs the product's purchase handler
 * instead of changing a currency balance.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;

namespace WelbeVel.SpinTheWheel
{
    public class IAPObjectWheelItem : WheelItemBase 
	{

		[Header("Object")]
		[IAPProductsName]
		public string ProductId = string.Empty;
		public float Modifier = 1f;


		public IAPProduct IAPProduct { get; protected set; }
		protected DefaultProduct spinProduct;

		public override string PopupMessage
		{
			get
			{
				if (!string.IsNullOrEmpty(LocalisedID))
					return ScriptLocalization.Get(LocalisedID);
				
				return singleItemName;
			}
		}

		public override string ItemName
		{
			get
			{
				if (!string.IsNullOrEmpty(LocalisedID))
					return ScriptLocalization.Get(LocalisedID);
				
				return singleItemName;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			IAPProduct = Singleton<IAPManager>.Instance.GetProduct(ProductId);
			// The explicit cast requires the product stored under ProductId to be a
			// DefaultProduct.
			spinProduct = (DefaultProduct)IAPProduct;
			singleItemName = spinProduct.Titel;
			gameObject.name = singleItemName + " " + gameObject.name;
			if(spinProduct.Sprite != null) {
				WinningItem.sprite = spinProduct.Sprite;
			}
		}

		public override void GetReward()
        {
            spinProduct.OnProductPurchase();

			// Wins in the editor are left out of analytics.
			if(!Application.isEditor) {
				WelbeVel.Analytics.AnalyticsManager.CreateEvent("IAP used spin", ": Won " + ProductId);
			}
        }

        /// <summary>
        /// The value is ignored, because the prize is the product and not a scaled amount.
        /// </summary>
        public override void SetValue(float value)
        {

		}
    }
}
