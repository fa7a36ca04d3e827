/*
 * Wires a UIButton's click to IAPManager.Instance.RestorePurchases, taking the button from the
 * same GameObject when none is assigned in the inspector.
 */
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.IAP
{
    public class IAPButtonRestorePurchases : MonoBehaviour
    {
        public bool DisableIfNotIOS = true;

        public UIButton Button;

        protected virtual void Start()
        {
            if (Button == null)
            {
                Button = GetComponent<UIButton>();
            }
            if (Button != null)
            {
                Button.onClick.AddListener(OnPointerClick);
            }

            // When DisableIfNotIOS is true, Start deactivates the whole GameObject, hiding the
            // button; the click listener added above stays attached.
            if (DisableIfNotIOS)
            {
                gameObject.SetActive(false);
            }
        }

        public void OnPointerClick()
        {
            IAPManager.Instance.RestorePurchases();
        }
    }
}
