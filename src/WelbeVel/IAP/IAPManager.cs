/*
 * Drives in-app purchases through Unity Purchasing, using the product catalogue from IAPInfo. On
 * Awake it links each special offer to the catalogue. On Start it registers every product's
 * per-store IDs and initializes the store, whose callback stores the shared controller and
 * attaches store products to catalogue entries. Purchases go from BuyProduct (by ID, index or
 * object) to InitiatePurchase and return through ProcessPurchase or OnPurchaseFailed, which end in
 * ProductPurchase or FailPurchaseProduct; these notify the product, raise the public events and
 * record analytics. Test mode skips the store and grants at once.
 */
using UI;
using UnityEngine;
using System;
using WelbeVel.Analytics;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using UnityEngine.Purchasing;
using UIButton = WelbeVel.UI.UIButton;

namespace WelbeVel.IAP
{
	public class IAPManager : Singleton<IAPManager>, IStoreListener
    {
        /// <summary>
        /// Raised after a purchase is granted, whether by the store or by test mode; buttons and
        /// message popups subscribe here.
        /// </summary>
        public OnProductPurchaseEvent OnPurchase = new OnProductPurchaseEvent();
        /// <summary>
        /// Raised with the error text and, when known, the product; the product is null for lookup
        /// and initialization failures.
        /// </summary>
        public OnFailPurchaseProductEvent OnFail = new OnFailPurchaseProductEvent();
        public OnInitializeFailEvent OnInitializeFail = new OnInitializeFailEvent();

        //Purchase Manager
        protected static IStoreController m_StoreController;
        /// <summary>
        /// Static, so the store controller outlives individual manager instances and Start skips
        /// initialization once one exists; both fields are set together in OnInitialized.
        /// </summary>
        protected static IExtensionProvider m_StoreExtensionProvider;

        //Data
        protected IAPInfo IAPInfo;
        /// <summary>
        /// Lazily loads the catalogue asset on first access; when the asset is missing it falls
        /// back to a fresh instance whose product and offer arrays are empty.
        /// </summary>
        protected IAPInfo IAPProductsData { get
            {
                if(IAPInfo == null)
                {
                    IAPInfo = IAPInfo.LoadIAPInfo();

                    if (IAPInfo == null)
                        IAPInfo = ScriptableObject.CreateInstance<IAPInfo>();
                }

                return IAPInfo;
                } set { IAPInfo = value; } }

        protected bool dataLoaded = false;

        /// <summary>
        /// Remembers the product ID of the latest grant, so the asynchronous metadata callback in
        /// LogTransaction can report which product was bought.
        /// </summary>
        private string lastID;

         public IAPProduct GetProduct(string id)
		{
            if (IAPProductsData == null)
                return null;

			return IAPProductsData.GetIAPProduct(id);
		}

        /// <summary>
        /// Returns null both when the ID is unknown and when the product is not of type T.
        /// </summary>
        public T GetProduct<T>(string id) where T : IAPProduct
        {
            return GetProduct(id) as T;
        }

		public T[] GetIAPProducts<T>() where T : IAPProduct
		{
            if (IAPProductsData == null)
                return null;

			return IAPProductsData.GetIAPProducts<T>();
		}

		public IAPProduct[] GetIAPProducts()
		{
			return IAPProductsData.IAPProducts;
		}

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffer(id);
        }

        public T GetSpecialOffer<T>(string id) where T : SpecialOfferBase
        {
            return GetSpecialOffer(id) as T;
        }

        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.GetSpecialOffers<T>();
        }

        public SpecialOfferBase[] GetSpecialOffers()
        {
            if (IAPProductsData == null)
                return null;

            return IAPProductsData.SpecialOffers;
        }

        /// <summary>
        /// Resolves the ID to an index and then to the product, so all three overloads end in the
        /// same checks; an unknown ID raises a failure instead of a purchase.
        /// </summary>
        public void BuyProduct(string productId)
        {
            if (IAPProductsData.IAPProducts != null)
            {
                var index = Array.FindIndex(IAPProductsData.IAPProducts, p => p.ID == productId);

                if (index < 0)
                {
                    FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product name: " + productId);
                    return;
                }

                BuyProduct(index);
            }
        }

        public void BuyProduct(int index)
		{
			// Negative or out-of-range indices fail; for example, index 3 with three products is
			// rejected.
			if (IAPProductsData.IAPProducts == null || index < 0 || index >= IAPProductsData.IAPProducts.Length) {                
				FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product index: " + index);
				return;
			}
           
			BuyProduct(IAPProductsData.IAPProducts[index]);
        }

		public void BuyProduct(IAPProduct iapProduct)
		{
            Debug.Log("@@@@@@001");
            Debug.Log("@@@@@@002");
			//Not iap product
			if (iapProduct == null) {
				FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product");
				return;
			}
            // Test mode grants the product immediately, bypassing the store, its availability
            // check and receipt handling.
            if (IAPProductsData.TestMode)
            {
                ProductPurchase(iapProduct);
                return;
            }

            try
            {
                if (IsInitialized())
                {
                    // The store knows products by GlobalPlatformId, the ID they were registered
                    // under in InitializePurchasing, not by the catalogue ID.
                    Product product = m_StoreController.products.WithID(iapProduct.GlobalPlatformId);

                    if (product != null && product.availableToPurchase)
                    {
                        // The outcome arrives later through ProcessPurchase or OnPurchaseFailed,
                        // not here.
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        FailPurchaseProduct("FAIL. Not purchasing product, either is not found or is not available for purchase ", iapProduct);
                    }
                }
                else
                {
                    FailPurchaseProduct("In App Purchase initialize failed");
                }
            }
            catch (Exception e)
            {
                // Exceptions from the store become a failure for this product, so callers only
                // ever see the OnFail path.
                FailPurchaseProduct("FAIL. Exception during purchase " + e, iapProduct);
            }
		}

		public void RestorePurchases()
		{
            if (!IsInitialized())
            {
                // Reported through the purchase failure path, with no product attached.
                FailPurchaseProduct("RestorePurchases FAIL. Not initialized");
                return;
            }

            //Only supported on iOS :(
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
		}

        protected override void Awake()
        {
            base.Awake();

            if (IAPProductsData != null)
            {
                // Offers receive the catalogue and are initialized in Awake, before Start begins
                // store initialization and before Update ticks them.
                InitializeSpecialOffer();
            }
        }

        protected virtual void Start()
        {
            if (IAPProductsData != null)
            {
                // Skipped when a controller already exists from an earlier initialization, or when
                // test mode bypasses the store.
                if(m_StoreController == null && !IAPProductsData.TestMode)
                    InitializePurchasing();
            }
        }

		protected bool IsInitialized()
		{
			// Both are assigned together in OnInitialized, so either one being null means
			// initialization has not completed.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

        protected virtual void InitializeSpecialOffer()
        {
            if (IAPProductsData.SpecialOffers == null)
                return;

            foreach (var offer in IAPProductsData.SpecialOffers)
            {
                if (offer == null)
                    continue;

                //Assign info
                offer.IAPInfo = IAPProductsData;

                //Init
                offer.Initialize();
            }
        }

		protected virtual void InitializePurchasing() 
		{
			//Avoid multiple initializing
			if (IsInitialized())
				return;
            
            if (IAPProductsData == null || IAPProductsData.IAPProducts == null)
                return;

            // Each non-null product is registered under its GlobalPlatformId with its product type
            // and store-specific IDs; Initialize answers asynchronously through OnInitialized or
            // OnInitializeFailed.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach(var productBase in IAPProductsData.IAPProducts)
            {
                if (productBase == null)
                    continue;

                builder.AddProduct(productBase.GlobalPlatformId, productBase.productType, GetIDs(productBase.platformIds));
            }
            UnityPurchasing.Initialize(this, builder);
		}

        /// <summary>
        /// Builds the per-store ID map by adding each PlatformId's ID under the store name for its
        /// platform; a platform not covered by the switch adds nothing. For example, an Android
        /// entry "a" and an Iphone entry "b" map "a" to Google Play and "b" to the Apple App Store.
        /// </summary>
        protected IDs GetIDs(PlatformId[] IAPIds)
        {
            IDs ids = new IDs();

			for (int i = 0; i < IAPIds.Length; i++)
			{
				PlatformId id = IAPIds[i];

				switch (id.Platform)
				{
					case Platform.Android:
						{
							ids.Add(id.Id, GooglePlay.Name);
							break;
						}

					case Platform.Iphone:
						{
							ids.Add(id.Id, AppleAppStore.Name);
							break;
						}

					case Platform.WindowsPhone:
						{
							ids.Add(id.Id, UnityEngine.Purchasing.WindowsStore.Name);
							break;
						}
				}
			}

            return ids;
        }

		protected virtual void ProductPurchase(IAPProduct product)
		{
			if (IAPProductsData.ShowDebugLogs)
				Debug.Log("-------- Purchasing product: " + product.GlobalPlatformId + " --------");
			
			// The product applies its own purchase effect first and listeners are told afterwards,
			// so they see the updated product state.
			product.OnProductPurchase();

			if(OnPurchase != null)
				OnPurchase.Invoke(product);
			
			// Analytics events are sent only from built players that are not in test mode.
			if(!Application.isEditor && !IAPProductsData.TestMode)
				AnalyticsManager.CreateEvent("Purchases", "Bought " + product.ID);

			// lastID must be set before the metadata request, because LogTransaction reads it when
			// the callback fires.
			lastID = product.ID;
            product.GetProductMetadata(LogTransaction);
        }

        public virtual void LogTransaction(ProductMetadata metadata)
        {
            AnalyticsManager.Transaction(lastID, metadata.localizedPrice, metadata.isoCurrencyCode);
        }

		protected virtual void FailPurchaseProduct(string errorMessage, IAPProduct product = null)
		{
			// Logs only when debug logs are on, and includes the product's platform ID when a
			// product is known.
			if (IAPProductsData.ShowDebugLogs && product != null)
				Debug.Log("--- FailPurchaseProduct:" + errorMessage + " product: "+ product.GlobalPlatformId +" --------");
			
			else if(IAPProductsData.ShowDebugLogs && product == null)
				Debug.Log("--- FailPurchaseProduct:" + errorMessage + "--------");
            
			// The product's own failure handler runs before the OnFail listeners.
			if(product != null)
				product.OnFailPurchaseProductEvent(errorMessage);

            if (OnFail != null)
                OnFail.Invoke(errorMessage, product);
		}

        public virtual void InitializeFail(string errorMessage)
        {
            // An empty reason gets a generic log message, while listeners always receive the
            // original text.
            if (errorMessage != string.Empty)
                Debug.Log("Initialize failed. FailureReason:" + errorMessage);
            else
                Debug.Log("InitializeFail-In App Purchase initialize failed");
			
			if (OnInitializeFail != null)
				OnInitializeFail.Invoke(errorMessage);
        }

        /// <summary>
        /// on purchase completed successfully without any issues with the store controller or server
        /// </summary>
        /// <param name="args"></param>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
			// Matches the store's product definition ID against GlobalPlatformId, the ID each
			// product was registered under.
			IAPProduct iapProduct = Array.Find(IAPProductsData.IAPProducts, p => p.GlobalPlatformId == args.purchasedProduct.definition.id);

			if (iapProduct != null)
                ProductPurchase(iapProduct);
			else
                FailPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product: " + args.purchasedProduct.definition.id);

            // Always reports Complete, including for unrecognized products, so the store finishes
            // the transaction in either case.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            // Looks up the product the same way; when it is not in the catalogue, the failure
            // carries a null product.
            FailPurchaseProduct("OnPurchaseFailed: FAIL. " + failureReason, Array.Find(IAPProductsData.IAPProducts, p => p.GlobalPlatformId == product.definition.id));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            if (IAPProductsData.ShowDebugLogs)
				Debug.Log("OnInitialized: PASS");

			//field
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

			//Iap Products
			foreach (var iapProduct in IAPProductsData.IAPProducts)
			{
                //Can be unassigned
                if (iapProduct == null) 
                    continue;

                // Products the store did not return are skipped and get no store product.
                Product product = controller.products.WithID(iapProduct.GlobalPlatformId);

				if (product != null)
				{
					//product init
					iapProduct.product = product;
					// Each catalogue product receives its store Product before its own Initialize
					// runs.
					iapProduct.Initialize();
				}
			}
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
			InitializeFail(error.ToString());
        }

        protected void Update()
        {
            // Ticks every non-null special offer once per frame.
            if(IAPProductsData != null)
                if (IAPProductsData.SpecialOffers != null)
                    foreach (var offer in IAPProductsData.SpecialOffers)
                    {
                        if (offer != null)
                            offer.Update();
                    }
        }
    }
}
