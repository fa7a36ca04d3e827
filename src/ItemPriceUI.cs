/*
 * Shows the price of the garage menu's current ship in one currency, filling CurrencyText on Start
 * and again on each OnItemChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.Utility;

public class ItemPriceUI : MonoBehaviour
{
    public CurrencyType Currency;
    public Text CurrencyText;

    public GarageMenu GarageMenu;

    public void Start()
    {
        GarageMenu.OnItemChanged += OnItemChanged;
        OnItemChanged();
    }

    protected string GetCurrency(PlayerShipData shipData)
    {
        // Hard currency prints as a plain number, soft currency goes through ConvertToMoney, and
        // any other type shows "0".
        switch(Currency)
        {
            case CurrencyType.HardCurrency:

                return shipData.HardCurrency.ToString();

            case CurrencyType.SoftCurrency:

                return UtilityFunctions.ConvertToMoney(shipData.SoftCurrency);

            default:
                return "0";
        }
    }

    protected void OnItemChanged()
    {
        if (CurrencyText != null && GarageMenu.CurrentItem != null)
        {
            CurrencyText.text = GetCurrency(GarageMenu.CurrentItem.PlayerShipData);
        }
    }
}
