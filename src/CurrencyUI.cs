/*
 * Keeps a Text label showing one account balance. It refreshes the label once on enable and again
 * on every Account.Instance.OnChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Utility;
public class CurrencyUI : MonoBehaviour
{
    public CurrencyType Currency;
    public Text CurrencyText;

    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;
        OnChanged();
    }
    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }
    protected void OnChanged()
    {
        if (CurrencyText != null)
        {
            CurrencyText.text = GetCurrency(Currency);
        }
    }
    protected string GetCurrency(CurrencyType currency)
    {
        switch (currency)
        {
            case CurrencyType.HardCurrency:
                // Hard currency is shown as a plain number and soft currency is formatted by
                // ConvertToMoney; any other CurrencyType shows "0".
                return Account.Instance.HardCurrency.ToString();
            case CurrencyType.SoftCurrency:
                return UtilityFunctions.ConvertToMoney(Account.Instance.SoftCurrency);
        }
        return "0";

    }
}
