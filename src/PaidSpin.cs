/*
 * Runs the spin wheel for spins bought through in-app purchases and keeps their count under its
 * own saved key. BuySpins maps a pack size to a product and calls Purchase, which subscribes to
 * the purchase manager's success and failure events before starting the buy. Whichever event fires
 * removes both listeners again, and so does disabling. A successful buy adds the remembered pack
 * size to SpinCount and saves. When the wheel stops, the landed item's reward is granted, the
 * wheel is tweened to its midpoint, listeners are notified and the count is saved.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.SpinTheWheel;

public class PaidSpin : DailySpin
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SpinEffect.SetActive(true); 
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Both listeners are removed here, so OnPurchase only adds spins for a buy that completes
        // while this object is enabled.
        IAPManager.Instance.OnPurchase.RemoveListener(OnPurchase);
        IAPManager.Instance.OnFail.RemoveListener(OnPurchaseFailed);
    }

    public override void Save(bool doSaveSpin = true)
    {
        // Passes false so the base skips its own spin storage; SaveSpin then writes the count
        // under the purchased-spins key.
        base.Save(false);
        SaveSpin();
    }

    public override void Load(bool doLoadSpin = true)
    {
        // Mirrors Save: base data loads without its spin count, and LoadSpin then reads that count
        // from the purchased-spins key, defaulting to zero.
        base.Load(false);
        LoadSpin();
    }

    public override void SaveSpin()
    {
        SecurePlayerPrefs.SetInt("SpinTheWheel_IAPSpins", _spinCount);
    }

    public override void LoadSpin()
    {
        _spinCount = SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0);
    }

    public override void SpinWheel()
    {
        SpinEffect.SetActive(true); 
        base.SpinWheel();
    }

    protected override void OnSpinWheelComplete()
    {
        WheelItems[CurrentItem].PlayWinningEffect(); 

        if (WheelItems[CurrentItem].ItemName != "Treasure Chest")
        {
            WheelItems[CurrentItem].GetReward();
        }
        else
        {
            // The treasure chest reward waits 1.5 seconds in unscaled time, so it still arrives
            // while the game is paused or slowed.
            DOVirtual.DelayedCall(1.5f, () =>
            {
                WheelItems[CurrentItem].GetReward();
            }, true).SetUpdate(true); 
        }

        if (TextShakeEffect != null)
        {
            TextShakeEffect.gameObject.SetActive(true);
            TextShakeEffect.SetTextValue(WheelItems[CurrentItem].PopupMessage);
        }

        TweenWheelToMidPoint();

        ItemClaimed(CurrentItem); 

        if(SpinWheelComplete != null)
            SpinWheelComplete.Invoke();

        if (OnSpinComplete != null)
            OnSpinComplete(this);

        // Save prefs
        Save();
        SpinChanged();
    }
    #region IAP Purchasing

    /// <summary>
    /// Purchases the spin pack that matches the given amount of spins
    /// </summary>
    /// <param name="BuyAmount"></param>
    public void BuySpins(int BuyAmount)
    {
        string ProductName = string.Empty;

        // Kept in a field because OnPurchase reads it later, when the store reports success, to
        // know how many spins to add.
        IAPspinBuyAmount = BuyAmount;

        // Only 1, 3 or 5 spins map to a product, e.g. 3 selects IAPSpinPack2; any other amount
        // leaves the name empty and nothing is bought.
        switch (BuyAmount)
        {
            case 1:
                ProductName = "IAPSpinPack1";
                break;
            case 3:
                ProductName = "IAPSpinPack2";
                break;
            case 5:
                ProductName = "IAPSpinPack3";
                break;
        }

        if (ProductName != string.Empty)
        {
            SpinEffect.SetActive(false); 
            Purchase(ProductName);
        }
    }

    /// <summary>
    /// Purchases a specific product using the given product name
    /// </summary>
    /// <param name="ProductName"></param>
    public void Purchase(string ProductName)
    {
        IAPProduct Product = IAPManager.Instance.GetProduct (ProductName);
        productToBuy = (BattleShip.IAP.IAPCurrencyProduct)Product;
        IAPManager.Instance.OnPurchase.AddListener(OnPurchase);
        IAPManager.Instance.OnFail.AddListener (OnPurchaseFailed);
        IAPManager.Instance.BuyProduct (Product.ID);
    }
    
    public void OnPurchase(IAPProduct obj)
    {
        SpinCount += IAPspinBuyAmount;
        IAPManager.Instance.OnPurchase.RemoveListener(OnPurchase);
        IAPManager.Instance.OnFail.RemoveListener(OnPurchaseFailed);

        if (!Application.isEditor)
        {
            WelbeVel.Analytics.AnalyticsManager.CreateEvent("IAP SpinPack", ": Purchased " + obj.ID);
        }
        Save();
    }

    public void OnPurchaseFailed(string PurchaseFailureReason, IAPProduct product)
    {
        IAPManager.Instance.OnPurchase.RemoveListener (OnPurchase);
        IAPManager.Instance.OnFail.RemoveListener (OnPurchaseFailed);
    }

    #endregion

}
