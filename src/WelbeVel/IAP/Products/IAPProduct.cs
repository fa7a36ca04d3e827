/*
 * ScriptableObject describing one store product: its id, optional group, platform ids and type,
 * plus the runtime Product set by the store code. Purchase state is a receipt for non-consumables
 * or a PlayerPrefs flag shared by every product in a group. Completing a purchase runs the
 * subclass hook and then sets that flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.Products
{
    [Serializable]
    public abstract class IAPProduct : ScriptableObject, IProduct
    {
        #region Variables
        [Header("Product")]
        [SerializeField]
        protected string ProductId;

        [SerializeField]
        protected string productGroup;

        [Header("PlatformID")]   
        public string GlobalPlatformId;

        public PlatformId[] platformIds;
        
        [Header("Product Type")]
        public ProductType productType;
        #endregion

        #region Public Variables

        /// <summary>
        /// Runtime store object that is never saved in the asset; null until the store code assigns
        /// it.
        /// </summary>
        [NonSerialized]
        public Product product;
        #endregion

        #region Properties

        public string ID
        {
            get
            {
                return ProductId;
            }
            set
            {
                ProductId = value;
            }
        }


        public string ProductGroup
        {
            get
            {
                return productGroup;
            }
            set
            {
                productGroup = value;
            }
        }

        /// <summary>
        /// A non-consumable with a receipt counts as purchased; otherwise the stored flag decides,
        /// keyed by group or else by id. E.g. group "NoAds" uses key "IAPProduct_NoAds".
        /// Consumables depend only on the flag.
        /// </summary>
        public virtual bool IsPurchased
        {
            get
            {
                if (product != null)
                {
                    if (productType != ProductType.Consumable && product.hasReceipt)
                    {
                        return true;
                    }
                }

                if (ProductGroup == string.Empty)
                    return PlayerPrefs.GetInt("IAPProduct_" + ProductId, 0) == 1;
                else
                    return PlayerPrefs.GetInt("IAPProduct_" + ProductGroup, 0) == 1;
            }

            // Writes only the flag, so a receipt still makes the getter return true after false is
            // set.
            set
            {
                if (ProductGroup == string.Empty)
                    PlayerPrefs.SetInt("IAPProduct_" + ProductId, value ? 1 : 0);
                else
                    PlayerPrefs.SetInt("IAPProduct_" + ProductGroup, value ? 1 : 0);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// The hook runs before the flag is set, so inside it IsPurchased still reports the earlier
        /// state unless a receipt exists.
        /// </summary>
        public void OnProductPurchase()
        {
            ProductPurchase();
            IsPurchased = true;
        }

        public virtual void GetProductMetadata(Action<ProductMetadata> callback)
        {
        }
        
        public void OnFailPurchaseProductEvent(string errorMessage)
        {
            FailPurchaseProductEvent(errorMessage);
        }
        
        public virtual void Initialize()
        {
        }

        protected abstract void ProductPurchase();

        protected virtual void FailPurchaseProductEvent(string errorMessage)
        {
        }
        #endregion
    }
}
