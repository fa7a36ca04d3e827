// Stand-in for Unity IAP's set-up and store: products configured, purchases unpaid unless a test pays them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace UnityStandIn
{
    public static class StoreStandIn
    {
        public static bool PayNextPurchases;
        public static readonly Dictionary<string, ProductMetadata> Metadata = new Dictionary<string, ProductMetadata>();

        static StoreStandIn() { Runner.OnReset += () => { PayNextPurchases = false; Metadata.Clear(); }; }
    }
}

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// This stub takes only the id registered for GooglePlay, or else the plain id, whereas
        /// Unity uses the id for the store in use.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            string storeId = null;
            storeIDs?.byStore.TryGetValue(GooglePlay.Name, out storeId);
            products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// This stub calls the listener at once, before returning, whereas Unity initializes
        /// asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d,
                UnityStandIn.StoreStandIn.Metadata.TryGetValue(d.id, out var m) ? m : new ProductMetadata("", "", "", "", 0m), true)).ToArray());
            listener.OnInitialized(store, store);
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        int transactions;
        public ProductCollection products { get; }

        public StandInStore(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

        public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

        /// <summary>
        /// Unpaid purchases fail as UserCancelled in this stub instead of going through a store's
        /// payment flow.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            else if (!UnityStandIn.StoreStandIn.PayNextPurchases)
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            else
            {
                product.transactionID = "T" + ++transactions;
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        /// <summary>
        /// This stub replays only products given a receipt in this run and always reports success.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var p in products.all.Where(p => p.hasReceipt && p.definition.type != ProductType.Consumable))
                listener.ProcessPurchase(new PurchaseEventArgs(p));
            callback(true);
        }
    }
}
