/*
 * Grants hard currency when this purchase completes: ProductPurchase adds Amount to the shared
 * Account singleton and adds the same amount to a running total kept in secure player prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.MiniGames.Treasury;

namespace BattleShip.IAP
{
    public class IAPCurrencyProduct : DefaultProduct
    {
        [Header("Money")]
        public int Amount;
        public TreasuryItemsData TreasuryItemsData;

        private TreasureInfoSaveData curInfo;
        private System.Collections.Generic.List<TreasureItem> curRewards;

        protected override void ProductPurchase()
        {
            Singleton<Account>.Instance.HardCurrency += Amount;
            // The stored total defaults to 0 when the key is absent, so buying 100 twice stores
            // 100 and then 200.
            SecurePlayerPrefs.SetInt("PurchasedIAPCurrency", SecurePlayerPrefs.GetInt("PurchasedIAPCurrency", 0) + Amount);
        }

        [Header("SpecialOffer")]
        public string DiscountUIText = string.Empty;
        public int FreeChestIndex = -1;
    }
}
