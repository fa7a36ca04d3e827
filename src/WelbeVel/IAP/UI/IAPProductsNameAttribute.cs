/*
 * Property attributes that carry the product type a field refers to: IAPProduct by default, a
 * given type, or SpecialOfferBase for the special-offer variant.
 */
using UnityEngine;
using System;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP.UI
{
	public class IAPProductsNameAttribute : PropertyAttribute 
	{
		protected Type productType;
		public virtual Type ProductType { get { return productType; } }

		public IAPProductsNameAttribute()
		{
			productType = typeof(IAPProduct);
		}

		public IAPProductsNameAttribute(Type customType)
		{
			productType = customType;
		}
	}

	/// <summary>
	/// Only swaps the carried type to SpecialOfferBase.
	/// </summary>
	public class IAPSpecialOfferMenuAttribute : IAPProductsNameAttribute
	{
		public IAPSpecialOfferMenuAttribute()
		{
			productType = typeof(SpecialOfferBase);
		}
	}
}
