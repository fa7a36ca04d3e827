/*
 * UI button that shows a special offer's product and, while the offer is live, its discount and a
 * countdown. On enable it looks up the offer for its ProductId through IAPManager, subscribes
 * SetButtonInformation to the offer's OnNewOffer event and refreshes once right away; disabling or
 * destroying the button unsubscribes. Each refresh replaces the button's IAPProduct with the
 * offer's current product, and Update redraws the timer from OfferEndTime every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.UI;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    [IAPProductMenu(typeof(SpecialOfferBase), true)]
    public class IAPButtonCurrentSpecialOffer : IAPButtonDefault
    {
        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;

        [Space]
        public Text TimerText;
        public GameObject TimerObject;
        [Space]
        public Text DiscountText;

        public GameObject DiscountGameObject;

        public GameObject SpecialOfferGameObject;

        public SpecialOfferBase specialOfferBase { get; protected set; }

        protected DateTime OfferEndTime;

        protected override void OnEnable()
        {
            base.OnEnable();
            SetSpecialOffer();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (specialOfferBase != null) specialOfferBase.OnNewOffer -= SetButtonInformation;
        }

        #region Button
        protected virtual void SetSpecialOffer()
        {
            // An offer found earlier is kept, so re-enabling reuses it rather than looking it up
            // again.
            if (specialOfferBase == null)
                specialOfferBase = IAPManager.Instance.GetSpecialOffer(ProductId);
            if (specialOfferBase != null)
            {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else SpecialOfferGameObject.SetActive(false);
        }

        /// <summary>
        /// Called once directly and again on every OnNewOffer event, so it must handle both the
        /// live and the non-live case.
        /// </summary>
        protected virtual void SetButtonInformation(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            IAPProduct = specialOffer.GetProduct();
            if (ShowDefaultOffer)
            {
                if (DiscountGameObject != null)
                    DiscountGameObject.SetActive(isSpecialOffer);
                if (TimerObject != null)
                    TimerObject.SetActive(isSpecialOffer);
            }
            else
            {
                if (DiscountGameObject != null)
                    DiscountGameObject.SetActive(true);
                if (TimerObject != null)
                    TimerObject.SetActive(true);
                SetButtonState(isSpecialOffer && !IAPProduct.IsPurchased);
                if (!isSpecialOffer)
                    return;
            }
            if (IAPProduct == null)
            {
                SpecialOfferGameObject.SetActive(false);
                return;
            }

            var product = IAPProduct as DefaultProduct;
            if (product == null)
                return;

            // Only a DailyOffer supplies an end time here; the cast expects the offer to be one.
            OfferEndTime = (specialOffer as DailyOffer).GetEndTime();
            Debug.Log("ID is: " + specialOffer.GetProduct().ID);
            if (product != null)
            {
                // Product metadata is fetched through a callback to SetProductInfo.
                product.GetProductMetadata(SetProductInfo);

                button.Interactable = !product.IsPurchased;
                if (Image != null && product.Sprite != null)
                    Image.sprite = product.Sprite;
            }
            var specialOfferInterface = IAPProduct as ISpecialOffer;
            if (DiscountText != null && specialOfferInterface != null)
            {
                DiscountText.text = specialOfferInterface.Discount;
            }
        }

        /// <summary>
        /// The timer shows only hours, minutes and seconds, so 1 day 2 h 3 min 4 s appears as
        /// 02:03:04; a passed end time shows 00:00:00.
        /// </summary>
        protected void Update()
        {
            if (TimerText != null)
            {
                var countTimeDown = OfferEndTime.Subtract(DateTime.Now);
                if (countTimeDown.Ticks < 0)
                {
                    countTimeDown = new TimeSpan();
                }
                TimerText.text = "<size=14>" + I2.Loc.ScriptLocalization.Get("IAP Screen/Special Offer Timer Text") + "</size><color=red> " + string.Format("{0:D2}:{1:D2}:{2:D2}", countTimeDown.Hours, countTimeDown.Minutes, countTimeDown.Seconds) + "</color>";
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (specialOfferBase != null) specialOfferBase.OnNewOffer -= SetButtonInformation;
        }

        /// <summary>
        /// In DisableObject mode the special-offer object is shown or hidden along with
        /// interactivity; in both modes, purchase notifications are listened to only while the
        /// button is enabled.
        /// </summary>
        public override void SetButtonState(bool value)
        {
            switch (ProductPurchaseState)
            {
                case IAPButton.ButtonState.DisableObject:
                    button.Interactable = value;
                    if (SpecialOfferGameObject != null)
                        SpecialOfferGameObject.SetActive(value);
                    if (SpecialOfferGameObject == null)
                        Debug.LogWarning("Special Offer GameObject is NULL");
                    break;
                case IAPButton.ButtonState.DisableInteractable:
                    button.Interactable = value;
                    break;
            }
            if (value)
                IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
            else
                IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }
        #endregion
    }
}
