/*
 * Purchase button that can swap its default product for a special-offer product from the same
 * non-empty product group. It subscribes to every offer's OnNewOffer event when enabled or
 * switched on. OnSpecialOffer then moves IAPProduct between the offer product and the default one.
 * While an offer is shown, the discount, timer and default-price objects are visible and Update
 * counts down to the offer's end. The current offer ending restores the default product, and a
 * purchase hides the offer visuals.
 */
#pragma warning disable 0649
using System;

using Unity.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    public class IAPButtonSpecialOffer : IAP.UI.IAPButtonDefault
    {
        [Header("Special Offer Information")]
        public bool ShowDefaultOffer;

        [Space]
        public Text TimerText;

        public GameObject TimerObject;

        [Space]
        public Text DefaultPrice;
        public GameObject DefaultPriceGameObject;

        public Text DiscountText;
        public GameObject DiscountGameObject;

        /// <summary>
        /// Taken from the current DailyOffer when offer details are shown, and read every frame by
        /// Update.
        /// </summary>
        protected DateTime OfferEndTime;

        /// <summary>
        /// The offer whose product is shown; null while the default product is shown.
        /// </summary>
        protected SpecialOfferBase currentSpecialOffer;
        /// <summary>
        /// The product given to SetProduct and restored when an offer ends. SetProduct casts to
        /// DefaultProduct, so the product must be one.
        /// </summary>
        protected DefaultProduct defaultProduct;

        /// <summary>
        /// Switches the previous product off first so its offer and purchase subscriptions are
        /// dropped. It then looks up the new product, clears offer visuals and enables the button
        /// unless the product is already purchased. An empty id only clears ProductId.
        /// </summary>
        public override void SetProduct(string id)
        {
            if (IAPProduct != null)
                SetButtonState(false);

            ProductId = id;

            if (id != string.Empty)
            {
                IAPProduct = Singleton<IAPManager>.Instance.GetProduct(id);
                defaultProduct = (DefaultProduct)IAPProduct;
                SetSpecialOfferInformation(false);

                if (IAPProduct != null)
                {
                    SetButtonInfo();
                    SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
                }
            }
        }

        /// <summary>
        /// Same steps as the id overload, with the product passed in directly.
        /// </summary>
        public override void SetProduct(IAPProduct product)
        {
            if (IAPProduct != null)
                SetButtonState(false);
            
            ProductId = product.ID;
            IAPProduct = product;
            defaultProduct = (DefaultProduct)IAPProduct;
            SetSpecialOfferInformation(false);

            if (IAPProduct != null)
            {
                SetButtonInfo();
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
            }
        }

        /// <summary>
        /// Also fills DefaultPrice from the default product, whichever product the button now
        /// sells. If the store product is not ready, DefaultProduct keeps this callback and runs it
        /// again from Initialize.
        /// </summary>
        protected override void SetButtonInfo()
        {
            base.SetButtonInfo();

            if (defaultProduct != null)
            {
                defaultProduct.GetProductMetadata(delegate(ProductMetadata metaData)
                {
                    if (DefaultPrice != null)
                        DefaultPrice.text = metaData.localizedPriceString;
                });
            }
        }

        /// <summary>
        /// Applies one offer's current state. If the current offer ends or loses its product, the
        /// default product comes back and handling stops. Otherwise an active offer is taken only
        /// when its product's non-empty group equals the default product's, e.g. both "NoAds".
        /// Offers from other groups leave the button as it is.
        /// </summary>
        protected virtual void OnSpecialOffer(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            IAPProduct product = specialOffer.GetProduct();

            if (currentSpecialOffer != null && currentSpecialOffer == specialOffer)
            {
                if (product == null || !isSpecialOffer)
                {
                    IAPProduct = defaultProduct;
                    SetSpecialOfferInformation(false);
                    SetButtonInfo();

                    currentSpecialOffer = null;

                    return;
                }
            }

            if (product != null
                && defaultProduct != null
                && product.ProductGroup != string.Empty
                && product.ProductGroup == defaultProduct.ProductGroup
                && isSpecialOffer)
            {
                IAPProduct = product;
                // Must be set before SetSpecialOfferInformation(true), which reads the offer's
                // product from it.
                currentSpecialOffer = specialOffer;

                SetSpecialOfferInformation(true);

                currentSpecialOffer = specialOffer;
            }
        }

        /// <summary>
        /// With true, it shows the offer objects, reads the end time and fills the offer's details
        /// via SetProductInfo. It also blocks the button if the offer product is already bought and
        /// shows its sprite and discount. With false, it hides those objects, detaches
        /// SetProductInfo from the default product and clears the image.
        /// </summary>
        protected virtual void SetSpecialOfferInformation(bool isSpecialOffer)
        {
            if (DiscountGameObject != null)
                DiscountGameObject.SetActive(isSpecialOffer);

            if (TimerObject != null)
                TimerObject.SetActive(isSpecialOffer);

            if (DefaultPriceGameObject != null)
                DefaultPriceGameObject.SetActive(isSpecialOffer);

            IAPProduct product = !isSpecialOffer ? defaultProduct : currentSpecialOffer.GetProduct();
            DefaultProduct offerProduct = (DefaultProduct)product;

            if (isSpecialOffer)
            {
                // The current offer must be a DailyOffer; any other offer type throws an
                // InvalidCastException on this cast.
                if (currentSpecialOffer != null)
                    OfferEndTime = ((IAP.SpecialOffers.DailyOffer)currentSpecialOffer).GetEndTime();

                if (offerProduct != null)
                {
                    // If the store product is not loaded yet, SetProductInfo fires now with
                    // inspector values and again when the product initializes.
                    offerProduct.GetProductMetadata(SetProductInfo);
                    button.Interactable = !product.IsPurchased;

                    
                    if (Image != null && offerProduct.Sprite != null)
                        Image.sprite = offerProduct.Sprite;
                }

                // Only products implementing ISpecialOffer, such as SpecialOfferProduct, supply
                // discount text; any other product leaves DiscountText unchanged.
                ISpecialOffer specialOffer = (product) as ISpecialOffer;
                if (specialOffer != null && DiscountText != null)
                    DiscountText.text = specialOffer.Discount;
            }
            else
            {
                if (offerProduct != null)
                    offerProduct.RemoveProductMetadata(SetProductInfo);

                if (Image != null)
                    Image.sprite = null;
            }
        }

        /// <summary>
        /// After the base purchase handling the offer visuals are hidden, but IAPProduct is not
        /// changed.
        /// </summary>
        public override void ProductPurchase()
        {
            base.ProductPurchase();
            SetSpecialOfferInformation(false);
        }

        #region Unity Functions

        /// <summary>
        /// DisableObject turns the whole object on or off, which also triggers OnEnable or
        /// OnDisable; DisableInteractable only changes whether the button can be clicked.
        /// </summary>
        public override void SetButtonState(bool value)
        {
            switch (ProductPurchaseState)
            {
                case IAP.UI.IAPButton.ButtonState.DisableObject:
                    gameObject.SetActive(value);
                    break;

                case IAP.UI.IAPButton.ButtonState.DisableInteractable:
                    button.Interactable = value;
                    break;
            }

            // Switching on subscribes to every offer and applies its current state at once, so an
            // offer already running shows immediately. Switching off removes the offer handlers
            // and the purchase listener.
            if (value)
            {
                IAP.SpecialOffers.SpecialOfferBase[] specialOffers = Singleton<IAP.IAPManager>.Instance.GetSpecialOffers();
                foreach (IAP.SpecialOffers.SpecialOfferBase specialOffer in specialOffers)
                {
                    specialOffer.OnNewOffer += OnSpecialOffer;
                    OnSpecialOffer(specialOffer, specialOffer.IsSpecialOffer);
                }

                Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnProductPurchase);
            }
            else
            {
                IAP.SpecialOffers.SpecialOfferBase[] specialOffers = Singleton<IAP.IAPManager>.Instance.GetSpecialOffers();
                foreach (IAP.SpecialOffers.SpecialOfferBase specialOffer in specialOffers)
                    specialOffer.OnNewOffer -= OnSpecialOffer;

                Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (DiscountGameObject != null)
                DiscountGameObject.SetActive(false);

            // When the default product is already bought, no offers are subscribed, so the button
            // stays on the default product.
            if (defaultProduct != null && defaultProduct.IsPurchased)
            {
                SetSpecialOfferInformation(false);
                return;
            }

            IAP.SpecialOffers.SpecialOfferBase[] specialOffers = Singleton<IAP.IAPManager>.Instance.GetSpecialOffers();
            if (specialOffers != null)
            {
                foreach (IAP.SpecialOffers.SpecialOfferBase specialOffer in specialOffers)
                {
                    specialOffer.OnNewOffer += OnSpecialOffer;
                    OnSpecialOffer(specialOffer, specialOffer.IsSpecialOffer);
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            IAP.SpecialOffers.SpecialOfferBase[] specialOffers = Singleton<IAP.IAPManager>.Instance.GetSpecialOffers();
            if (specialOffers != null)
            {
                foreach (IAP.SpecialOffers.SpecialOfferBase specialOffer in specialOffers)
                    specialOffer.OnNewOffer -= OnSpecialOffer;
            }
        }

        /// <summary>
        /// Remaining time stops at zero after the end. Only the hour component is shown, so whole
        /// days drop out: 1 day 2 h 3 min 4 s prints 02:03:04.
        /// </summary>
        protected void Update()
        {
            if (TimerText != null && currentSpecialOffer != null)
            {
                TimeSpan time = OfferEndTime.Subtract(DateTime.Now);

                if (time.Ticks < 0)
                    time = new TimeSpan();

                SetTimeText(string.Format("{0:D2}:{1:D2}:{2:D2}",
                       time.Hours,
                       time.Minutes,
                       time.Seconds));
            }
        }

        protected virtual void SetTimeText(string time)
        {
            if (TimerText != null)
                TimerText.text = time;
        }

        /// <summary>
        /// Offer events keep a reference to this handler, so it is detached here as in OnDisable.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            IAP.SpecialOffers.SpecialOfferBase[] specialOffers = Singleton<IAP.IAPManager>.Instance.GetSpecialOffers();

            if (specialOffers != null)
            {
                foreach (IAP.SpecialOffers.SpecialOfferBase specialOffer in specialOffers)
                    specialOffer.OnNewOffer -= OnSpecialOffer;
            }
        }
        #endregion
    }
}
