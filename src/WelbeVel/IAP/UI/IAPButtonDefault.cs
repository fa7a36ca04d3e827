/*
 * Purchase button for DefaultProduct entries that also shows the store's localized price, title
 * and description, along with the product's sprite. It drives a UIButton's interactable flag and
 * the GameObject's active state from the purchase state, re-applies that state on enable and drops
 * its OnPurchase subscription on disable. After a grant of its product it checks IsPurchased
 * again, so a product that stays unpurchased leaves the button enabled.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;
using WelbeVel.IAP.Products;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using WelbeVel.UI;

namespace WelbeVel.IAP.UI
{
    [RequireComponent(typeof(WelbeVel.UI.UIButton))]
    [IAPProductMenu(typeof(DefaultProduct))]
    public class IAPButtonDefault : IAPButton
    {
        protected WelbeVel.UI.UIButton button;

        [Header("IAP Info")]
        public Text PriceText;
        public Text TitleText;
        public Text DescriptionText;
        public Image Image;

		protected override void Awake()
		{
            // Fetched before base.Awake, because base.Awake calls SetProduct, which reaches
            // SetButtonState and uses this button.
            button = GetComponent<WelbeVel.UI.UIButton>();

            base.Awake();
        }

		protected override void OnEnable()
		{
            base.OnEnable();

            if (IAPProduct != null)
            {
                // Re-applies the state on every enable, since the purchase state may have changed
                // while the object was inactive and unsubscribed.
                SetButtonState(!IAPProduct.IsPurchased);

                if (!IAPProduct.IsPurchased)
                    Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnProductPurchase);
            }
        }

		protected override void OnDisable()
		{
            base.OnDisable();

            // Unsubscribes whenever the object is disabled, including when SetButtonState
            // deactivates it.
            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }

		public override void SetProduct(string id)
		{
            base.SetProduct(id);

            // An empty ID leaves the displayed info untouched.
            if (id == string.Empty)
                return;

            SetButtonInfo();
		}

		public override void SetProduct(IAPProduct product)
		{
            base.SetProduct(product);

            if (product == null)
                return;
            
            SetButtonInfo();
		}

        protected virtual void SetButtonInfo()
        {
            // Info is filled in only for DefaultProduct; other product types leave the texts and
            // image as they are.
            DefaultProduct product = IAPProduct as DefaultProduct;

            if (product == null)
                return;
            
            //Title Price Description
            product.GetProductMetadata(SetProductInfo);

            //sprite
            if (Image == null) 
                return;
            
            // The sprite is replaced only when both the Image and the product's sprite are set.
            if (product.Sprite == null) 
                return;
            
            Image.sprite = product.Sprite;
        }

		/// <summary>
		/// Callback for GetProductMetadata; each text field is optional and skipped when
		/// unassigned.
		/// </summary>
		public virtual void SetProductInfo(ProductMetadata metadata)
		{
            if (PriceText != null)
             PriceText.text = metadata.localizedPriceString;

            if (TitleText != null)
                TitleText.text = metadata.localizedTitle;

            if (DescriptionText != null)
                DescriptionText.text = metadata.localizedDescription;
        }

		public override void ProductPurchase()
		{
            if (IAPProduct != null)
                SetButtonState(!IAPProduct.IsPurchased);
        }

        public override void SetButtonState(bool value)
        {
            switch (ProductPurchaseState)
            {
                case ButtonState.DisableObject:
                    // DisableObject turns off interactivity as well as deactivating the object,
                    // while None changes neither.
                    button.Interactable = value;
                    gameObject.SetActive(value);
                    break;
                case ButtonState.DisableInteractable:
                    button.Interactable = value;
                    break;
            }

            // Keeps the subscription in step with the state, as the base class does.
            if (value)
                Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnProductPurchase);
            else
                Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }
    }
}
