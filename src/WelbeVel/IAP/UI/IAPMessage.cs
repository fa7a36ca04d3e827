/*
 * Shows a message box for each purchase the manager grants and each failure it reports, and turns
 * ads off after any successful purchase. It subscribes to the manager's OnPurchase and OnFail
 * events in Start.
 */
using I2.Loc;
using WelbeVel.IAP.Products;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.IAP.UI
{
    [RequireComponent(typeof(IAPManager))]
    public class IAPMessage : MonoBehaviour
    {
        protected void Start()
        {
            // Subscribing in Start means every Awake, including the manager's on this object, has
            // already run.
            Singleton<IAPManager>.Instance.OnPurchase.AddListener(ProductPurchase);
            Singleton<IAPManager>.Instance.OnFail.AddListener(FailPurchaseProduct);
        }

        protected void ProductPurchase(IAPProduct product)
        {
            DefaultProduct defaultProduct = product as DefaultProduct;
            // Falls back to a generic title unless the product is a DefaultProduct; the localized
            // purchase title is used as the header only when that title is empty.
            string title = "IAP Product";

            if (defaultProduct != null)
                title = defaultProduct.Titel;

            // The ad flag below is cleared even when no MenuManager exists to show the message.
            if (MenuManager.Instance != null)
            {
                //Message
                string message = ScriptLocalization.Get("Messages/Purchase Success Text");

                if (string.IsNullOrEmpty(message))
                    message = "Successfully purchased product ";

                //Header
                string header = (title != string.Empty) ? title : ScriptLocalization.Get("Messages/Purchase Title");

                //Display Message
                MenuManager.Instance.MessageBox(message, header, MessageType.Okay);
            }

            //Banner
            Account.Instance.CanShowAd = false;
        }

        /// <summary>
        /// Shows the manager's raw error text under a fixed header.
        /// </summary>
        protected void FailPurchaseProduct(string errorMessage, IAPProduct product)
        {
            if(MenuManager.Instance != null)
                    MenuManager.Instance.MessageBox(errorMessage, "IAP Error", MessageType.Okay);
        }
    }
}
