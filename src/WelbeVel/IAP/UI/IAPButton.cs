/*
 * Base behaviour for a clickable purchase button bound to one catalogue product by ID. A click
 * asks the manager to buy the product. The button listens to the manager's OnPurchase event only
 * while its product is unpurchased, and reacts only to grants of its own product, through the
 * ProductPurchase hook. SetProduct swaps the bound product, turning the old product's state off
 * first.
 */
using WelbeVel.IAP.Products;
using UnityEngine;
using UnityEngine.EventSystems;
using UIButton = WelbeVel.UI.UIButton;

namespace WelbeVel.IAP.UI
{
    [DisallowMultipleComponent]
    [IAPProductMenu(typeof(IAPProduct))]
    public abstract class IAPButton : MonoBehaviour, IPointerClickHandler
    {
        //Product Info
        public string ProductId = string.Empty;
        public IAPProduct IAPProduct { get; protected set; }
        /// <summary>
        /// Chooses how the button reflects a purchased product: None leaves it unchanged and
        /// clickable, DisableObject deactivates the GameObject, and DisableInteractable is left to
        /// subclasses here.
        /// </summary>
        public ButtonState ProductPurchaseState = ButtonState.DisableObject;

        protected virtual void Awake()
        {
            // Skips the ID lookup when a product was already assigned through SetProduct.
            if (IAPProduct == null)
                SetProduct(ProductId);
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public enum ButtonState
        {
            None,
            DisableObject,
            DisableInteractable
        }

        /// <summary>
        /// Also keeps the OnPurchase subscription in step with the state: subscribed while enabled,
        /// unsubscribed otherwise.
        /// </summary>
        public virtual void SetButtonState(bool value)
        {
            if(ProductPurchaseState == ButtonState.DisableObject)
                gameObject.SetActive(value);

            if (value)
                Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnProductPurchase);
            else
                Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }

		protected virtual void OnProductPurchase(IAPProduct product)
        {
            if (product == null)
                return;

            if (IAPProduct == null)
                return;

            // Reference comparison, so only grants of this button's own product trigger
            // ProductPurchase.
            if (IAPProduct == product)
                ProductPurchase();
        }

        public virtual void SetProduct(string id)
        {
            //turn off old Product
            if (IAPProduct != null)
                SetButtonState(false);

            // The ID is stored even when empty; only a non-empty ID triggers the lookup, and the
            // button is enabled only if the found product is not yet purchased.
            ProductId = id;

            //Id Empty
            if (id == string.Empty)
                return;
                    
            //Init new Product
            IAPProduct = Singleton<IAPManager>.Instance.GetProduct(id);

            //Turn on
            if (IAPProduct != null)
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
        }

        public virtual void SetProduct(IAPProduct product)
        {
            //turn off old Product
            if (IAPProduct != null)
                SetButtonState(false);

            //Id Empty
            if (product == null)
                return;

            // Unlike the ID overload, a null product returns before ProductId changes.
            ProductId = product.ID;
            IAPProduct = product;

            //Turn on
            if (IAPProduct != null)
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
        }

        public virtual void ProductPurchase()
        {

        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IAPProduct == null)
                return;

            // With None, purchased products stay clickable and go to BuyProduct again; the other
            // states block the click.
            if (IAPProduct.IsPurchased && ProductPurchaseState != ButtonState.None)
                return;

            // Buys by catalogue ID, so the manager resolves the product again from its own
            // catalogue.
            Singleton<IAPManager>.Instance.BuyProduct(IAPProduct.ID);
        }

        public virtual void OnDestroy()
        {
            // Removes the subscription so the manager does not call back into a destroyed button.
            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }
    }
}
