/*
 * Grants a bundle when purchased. First, each product named in Ships is looked up through
 * IAPManager and its purchase handler runs. Then hard and soft currency and four special-power
 * counts are added to the Account singleton. Finally the account is saved and OnChanged is
 * invoked.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;

namespace BattleShip.IAP
{
    public class StarterPackProduct : DefaultProduct
    {
        [Header("Amount")]
        public int HardCurrency;
        public int SoftCurrency;

        public int TorpedoAmount;
        public int RepairAmount;
        public int AirstrikeAmount;
        public int MissileAmount;

        [IAPProductsName]
        public string[] Ships;


        protected override void ProductPurchase()
        {
            foreach (var shipName in Ships)
            {
                // The result of GetProduct is used without a null check, so each entry in Ships
                // must name a product known to IAPManager.
                Singleton<IAPManager>.Instance.GetProduct(shipName).OnProductPurchase();
            }

            Singleton<Account>.Instance.HardCurrency += HardCurrency;
            Singleton<Account>.Instance.SoftCurrency += SoftCurrency;

            var specialPowers = Singleton<Account>.Instance.SpecialPowerAmounts;
            specialPowers[SpecialType.Airstrike] += AirstrikeAmount;
            specialPowers[SpecialType.Missile] += MissileAmount;
            specialPowers[SpecialType.Repair] += RepairAmount;
            specialPowers[SpecialType.Flamethrower] += TorpedoAmount;

            // The account is saved once, after all grants, and only then are listeners notified.
            Singleton<Account>.Instance.Save();
            Singleton<Account>.Instance.OnChanged.Invoke();
        }
    }
}
