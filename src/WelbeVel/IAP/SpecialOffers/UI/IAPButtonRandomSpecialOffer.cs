/*
 * Variant of the special-offer button that, on each enable, chooses an offer at random from
 * IAPManager's full list instead of looking one up by ProductId, then subscribes and refreshes as
 * the base does.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.IAP.UI;
using System.Globalization;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    [IAPProductMenu(typeof(SpecialOfferBase), true)]
    public class IAPButtonRandomSpecialOffer : IAPButtonCurrentSpecialOffer
    {
        /// <summary>
        /// Position in the candidate list of the previous pick; it starts at 0, so with two or more
        /// candidates the first random pick never lands on position 0.
        /// </summary>
        int lastOffer = 0;

        /// <summary>
        /// Cleared after the first pick, so the preference for a specific hard-coded product ID
        /// applies only once per button instance.
        /// </summary>
        private bool fixedOffer = true;

        protected override void Awake()
        {
            base.Awake();
            
        }

        protected override void SetSpecialOffer()
        {
            var specialOffers = new List<SpecialOfferBase>();
            foreach (var c in IAPManager.Instance.GetSpecialOffers())
            {
                if (c != null)
                {
                    var product = c.GetProduct();
                    if (product != null)
                    {
                        // Consumable products stay eligible even if purchased.
                        if (!product.IsPurchased || product.productType == UnityEngine.Purchasing.ProductType.Consumable)
                        {
                            specialOffers.Add(c);
                        }
                    }
                }
            }
            if (specialOffers.Count > 0)
            {
                int offer = 0;
                // The integer overload of Random.Range excludes the upper bound.
                offer = Random.Range(0, specialOffers.Count);
                if (specialOffers.Count > 1)
                {
                    // To make sure the same one doesn't go twice
                    while (offer == lastOffer)
                        offer = Random.Range(0, specialOffers.Count);
                    lastOffer = offer;
                }
                // When no offer qualifies, this line is skipped and any offer chosen on an earlier
                // enable stays in use.
                specialOfferBase = specialOffers[offer];
                if (fixedOffer)
                {
                    Debug.Log("Country code is: " + RegionInfo.CurrentRegion.TwoLetterISORegionName);
                    // Looks for a candidate whose current product has a specific hard-coded ID and
                    // shows it instead of the random pick.
                    var tigerSale = specialOffers.FindIndex(x => x.GetProduct().ID == "Tiger Sale");
                    if (tigerSale != -1)
                    {
                        specialOfferBase = specialOffers[tigerSale];
                    }
                    fixedOffer = false;
                }
            }
            if (specialOfferBase != null)
            {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else SpecialOfferGameObject.SetActive(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (specialOfferBase != null) specialOfferBase.OnNewOffer -= SetButtonInformation;
        }
    }
}
