/*
 * Store product with inspector fallback data. Metadata mixes the store's localized fields with the
 * inspector title, price and description according to LocalizationSettings. Callbacks that ask
 * before the store product exists get inspector values at once, and get the store's raw metadata
 * again when Initialize runs.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.Products
{
    public class DefaultProduct : IAPProduct
    {
        [Header("Product Info")]
        [SerializeField]
        protected LocalizationSettings localisationSettings = new LocalizationSettings(); 
        
        public string Titel;
        public float Price;
        public Sprite Sprite;
        
        [TextArea(5, 5)]
        public string Description;

        protected Action<ProductMetadata> metadataCallBack;

        #region Properties
        public LocalizationSettings LocalisationSettings
        {
            get
            {
                return localisationSettings;
            }
        }
        #endregion

        #region Functions

        public override void GetProductMetadata(Action<ProductMetadata> callback)
        {
            if (product != null)
            {
                string isoCurrencyCode = product.metadata.isoCurrencyCode;
                string description = !localisationSettings.UseLocalizedDescription ? Description : product.metadata.localizedDescription;
                decimal price = !localisationSettings.UseLocalizedPrice ? (decimal)Price : product.metadata.localizedPrice;
                // With localized price turned off, the string is the euro sign followed by Price
                // in the current culture's number format.
                string priceString = !localisationSettings.UseLocalizedPrice ? "€ " + Price.ToString() : product.metadata.localizedPriceString;
                string titel = !localisationSettings.UseLocalizedTitel ? Titel : product.metadata.localizedTitle;

                callback.Invoke(new ProductMetadata(priceString, titel, description, isoCurrencyCode, price));
            }
            else
            {
                // Kept until RemoveProductMetadata; adding the same delegate twice makes it run
                // twice.
                metadataCallBack += callback;
                callback.Invoke(new ProductMetadata(Price.ToString(), Titel, Description, string.Empty, Convert.ToDecimal(Price)));
            }
        }

        public void RemoveProductMetadata(Action<ProductMetadata> callback)
        {
            metadataCallBack -= callback;
        }

        /// <summary>
        /// Replays every pending callback with product.metadata, not filtered by
        /// LocalizationSettings; product must be assigned whenever callbacks are waiting.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (metadataCallBack != null)
                metadataCallBack.Invoke(product.metadata);
        }

        protected override void ProductPurchase()
        {
        }
        #endregion
    }
}
