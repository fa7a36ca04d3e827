/*
 * Popup that a caller opens with a checkout action. The cancel and close buttons both hide it and
 * log a "Cancel" analytics event, while the checkout button logs "Checkout", hides it and then
 * runs the stored action.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class UnlockMessageLayout : MonoBehaviour
{
    [Header("Main")] [SerializeField] private GameObject tab;
    [Header("Layout")] [SerializeField] private Text text_description;
    [SerializeField] private UIButton bt_cancel;
    [SerializeField] private UIButton bt_checkout;
    [SerializeField] private UIButton bt_close;

    private System.Action checkoutCallback;

    /// <summary>
    /// Listeners are added once here; bt_cancel and bt_close both route to close.
    /// </summary>
    private void Start()
    {
        bt_cancel.onClick.AddListener(this.close);
        bt_checkout.onClick.AddListener(this.checkOut);
        bt_close.onClick.AddListener(this.close);
    }

    public void open(System.Action checkoutCallback)
    {
        tab.SetActive(true);
        // The callback is replaced, so only the one given to the latest open runs on checkout.
        this.checkoutCallback = checkoutCallback;
    }

    public void close()
    {
        WelbeVel.Analytics.AnalyticsManager.CreateEvent("New_Unlock", "Cancel");
        tab.SetActive(false);
    }

    public void checkOut()
    {
        WelbeVel.Analytics.AnalyticsManager.CreateEvent("New_Unlock", "Checkout");
        // The tab is hidden before the callback runs, so a callback that reopens the popup leaves
        // it visible.
        tab.SetActive(false);
        if (this.checkoutCallback != null)
        {
            this.checkoutCallback();
        }
    }
}
