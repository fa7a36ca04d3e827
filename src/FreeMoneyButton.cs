/*
 * Turns a UI button into a rewarded-video offer. A click saves the currency type in a static
 * field, registers a result callback with the ads manager and requests a video. When the callback
 * reports a successful video, Amount is added to the account's hard or soft currency. AddFreeMoney
 * grants the same reward straight from Type and logs an analytics event.
 */
using UnityEngine;
using WelbeVel.UI;

[RequireComponent(typeof(UIButton))]
public class FreeMoneyButton : MonoBehaviour {
    public CurrencyType Type;
    public int Amount = 5;

    protected UIButton _button;
    /// <summary>
    /// Static, so all buttons share it; the callback reads the type saved by the most recent click.
    /// </summary>
    public static CurrencyType Type22;

    protected void Awake() {
        _button = GetComponent<UIButton>();
        _button.onClick.AddListener(Onclick);

        Debug.LogWarning("<color=green>Would check if heyzap video ad loaded here</color>");
    }

    protected void Onclick() {
        Type22 = Type;
        MyAdsManager.Instance.SetCallback(OnRewardResult2);
        MyAdsManager.Instance.ShowAds(eMyAdsTypes.VIDEO, "videoeverything");

    }
    private void OnRewardResult2(eMyAdsTypes adsTypes, bool ret)
    {
        // Currency is granted only for a video ad with a true result, and only when an account
        // exists.
        if (adsTypes == eMyAdsTypes.VIDEO && ret)
        {
            if (WelbeVel.Singleton<Account>.Instance != null)
            {
                // Currency types other than these two match no case, and nothing is added.
                switch (Type22) {
                    case CurrencyType.HardCurrency:
                        WelbeVel.Singleton<Account>.Instance.HardCurrency += Amount;
                        break;

                    case CurrencyType.SoftCurrency:
                        WelbeVel.Singleton<Account>.Instance.SoftCurrency += Amount;
                        break;
                }
            }
         
        }
    }
    /// <summary>
    /// Uses this instance's Type rather than Type22; the analytics event is logged even when no
    /// account exists.
    /// </summary>
    protected void AddFreeMoney() {
        if (WelbeVel.Singleton<Account>.Instance != null) {
            switch (Type) {
                case CurrencyType.HardCurrency:
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += Amount;
                    break;

                case CurrencyType.SoftCurrency:
                    WelbeVel.Singleton<Account>.Instance.SoftCurrency += Amount;
                    break;
            }
        }

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("VideoRewards", "Free Gold");
    }
}
