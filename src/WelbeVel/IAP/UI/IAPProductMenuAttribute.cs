/*
 * Marks a purchase button class with the product type it handles, plus an optional special-offer
 * flag.
 */
using System;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.UI
{
    [AttributeUsage(AttributeTargets.Class)]
    public class IAPProductMenuAttribute : Attribute
    {
        public readonly Type Type;
        public readonly bool SpecialOffer;

        /// <summary>
        /// SpecialOffer stays false with this constructor.
        /// </summary>
        public IAPProductMenuAttribute(Type type)
        {
            Type = type;
        }

        public IAPProductMenuAttribute(Type type, bool specialOffer)
        {
            Type = type;
            SpecialOffer = specialOffer;
        }
    }
}
