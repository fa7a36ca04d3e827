/*
 * DefaultProduct that also carries a discount string through ISpecialOffer; IAPButtonSpecialOffer
 * shows that string while this product is the active offer.
 */
using WelbeVel.IAP.SpecialOffers;

using UnityEngine;

namespace WelbeVel.IAP.Products
{
    public class SpecialOfferProduct : DefaultProduct, ISpecialOffer
    {
        [SerializeField]
        [Header("Special Offer Info")]
        protected string discount;

        public string Discount
        {
            get
            {
                return discount;
            }

            set
            {
                discount = value;
            }
        }
    }
}
