/*
 * Holds the serialized catalogue of purchasable products and special offers, plus the debug-log
 * and test-mode switches, as one ScriptableObject asset loaded from Resources. Lookups go either
 * by ID or by exact runtime type, and the purchase manager reads the catalogue through these
 * fields and methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP
{
	[Serializable]
	public class IAPInfo : ScriptableObject
	{
		public const string FileName = "IAP";
		public const string SavePath = "Assets/Resources/WelbeVel/";

		//Products/////////////////////////////////////////////////////
		public IAPProduct[] IAPProducts = new IAPProduct[0];

		//SpecialOffers
		public SpecialOfferBase[] SpecialOffers = new SpecialOfferBase[0];

		//Bool Stuff
		public bool ShowDebugLogs = false;

		/// <summary>
		/// When set, the manager grants purchases directly without contacting a store and skips
		/// store initialization.
		/// </summary>
		public bool TestMode = false;

		///////////////////////////////////////////////////////////////
		public static IAPInfo LoadIAPInfo()
        {
			// The Resources-relative path matches the asset saved at SavePath plus FileName; the
			// result is null when no such asset exists.
			return Resources.Load("WelbeVel/IAP", typeof(IAPInfo)) as IAPInfo;
        }

		public IAPProduct GetIAPProduct(string id)
        {
			if (IAPProducts == null)
				return null;

			// Returns the first product whose ID matches exactly, or null when none does.
			return Array.Find(IAPProducts, a => a.ID == id);
		}
        public T[] GetIAPProducts<T>() where T : IAPProduct
        {
            if (IAPProducts == null)
                return null;

            List<T> products = new List<T>();

            foreach (IAPProduct productBase in IAPProducts)
            {
                // Exact type comparison: a product whose class derives from T is left out, and
                // only instances of T itself are returned.
                if (productBase.GetType() == typeof(T))
                    products.Add(productBase as T);
            }

            return products.ToArray();
        }

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if (SpecialOffers == null)
                return null;

            return Array.Find(SpecialOffers, a => a.ID == id);
        }

        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if (SpecialOffers == null)
                return null;

            List<T> products = new List<T>();

            foreach (SpecialOfferBase offer in SpecialOffers)
            {
                // The same exact-type rule as GetIAPProducts, applied to special offers.
                if (offer.GetType() == typeof(T))
                    products.Add(offer as T);
            }

            return products.ToArray();
        }
    }
}
