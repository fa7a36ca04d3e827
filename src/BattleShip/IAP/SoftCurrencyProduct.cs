/*
 * Adds Amount to the Account singleton's soft currency each time the purchase completes.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;

namespace BattleShip.IAP
{
    public class SoftCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;

        protected override void ProductPurchase()
        {
            Singleton<Account>.Instance.SoftCurrency += Amount;
        }
    }
}
