/*
 * Serializable UnityEvent carrying the product whose purchase was just granted.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP
{
    [System.Serializable]
    public class OnProductPurchaseEvent : UnityEvent<IAPProduct>
    {

    }
}
