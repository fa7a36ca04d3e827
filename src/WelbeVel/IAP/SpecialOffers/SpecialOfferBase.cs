/*
 * Abstract ScriptableObject base for special offers: subclasses supply IsSpecialOffer, Initialize
 * and GetProduct, may override Update, and announce changes through CallNewOfferEvent, which
 * forwards to handlers attached via the public OnNewOffer event. The IsProductDisabled helpers
 * look products up through IAPInfo, which is not serialized and has to be assigned before they or
 * any subclass use it.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.SpecialOffers
{
    public abstract class SpecialOfferBase : ScriptableObject, IProduct
    {
        public abstract bool IsSpecialOffer { get; protected set; }

        [SerializeField]
        protected string id;

        [System.NonSerialized]
        public IAPInfo IAPInfo;

        public delegate void OfferEventHandler(SpecialOfferBase specialOffer, bool isSpecialOffer);
        protected event OfferEventHandler onNewOffer;
        /// <summary>
        /// Outside code may subscribe and unsubscribe, but only this class and its subclasses can
        /// raise the event.
        /// </summary>
        public event OfferEventHandler OnNewOffer
        {
            add { onNewOffer += value; }
            remove { onNewOffer -= value; }
        }

        public string ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public abstract void Initialize();

        public abstract IAPProduct GetProduct();

        /// <summary>
        /// Checks if the list with IAPProducts are disabled
        /// </summary>
        protected bool IsProductDisabled(List<string> ProductIds)
        {
            if (ProductIds == null) return true;
            // Stays true only if every ID is disabled, so a list that is empty, or whose products
            // are all missing or purchased, counts as disabled.
            bool getAllID = true;
            foreach (var productId in ProductIds)
            {
                if (!IsProductDisabled(productId) && getAllID)
                {
                    getAllID = false;
                }
            }
            return getAllID;
        }

        /// <summary>
        /// Checks if the Product is disabled
        /// </summary>
        protected bool IsProductDisabled(string ProductId)
        {
            // A product that cannot be found counts as disabled, just like a purchased one.
            var product = IAPInfo.GetIAPProduct(ProductId);
            if (product == null)
                return true;
            return product.IsPurchased;
        }

        protected void CallNewOfferEvent(SpecialOfferBase specialOffer, bool isSpecialOffer)
        {
            if (onNewOffer != null)
                onNewOffer.Invoke(specialOffer, isSpecialOffer);
        }

        public virtual void Update()
        {
        }

        public IAPProduct GetProduct<T>() where T : IAPProduct
        {
            // The cast checks the runtime type and throws if the product is not a T; a null
            // product passes through unchanged.
            return (T)GetProduct();
        }
    }
}
