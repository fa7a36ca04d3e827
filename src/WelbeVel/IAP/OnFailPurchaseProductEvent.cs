/*
 * Serializable UnityEvent carrying a failure message and its product, possibly null.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP
{
    [System.Serializable]
    public class OnFailPurchaseProductEvent : UnityEvent<string, IAPProduct>
    {

    }
}
