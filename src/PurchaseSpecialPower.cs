/*
 * Button that spends currency on special powers. Awake wires up the click and shows the formatted
 * price. A click that the account accepts as a purchase adds PowerUpAmount of the chosen power,
 * notifies listeners and saves.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;
using UnityEngine.UI;
using WelbeVel.Utility;

[RequireComponent(typeof(UIButton))]
public class PurchaseSpecialPower : MonoBehaviour
{

    public SpecialType SpecialType;
    public int PowerUpAmount = 1;
    public int Price;

    public CurrencyType currencyType = CurrencyType.SoftCurrency;
    public Text PriceText;

    protected UIButton UIButton;

    protected void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);

        if (PriceText != null)
            PriceText.text = UtilityFunctions.ConvertToMoney(Price);
    }

    protected void OnClick()
    {
        // Nothing changes if the purchase is refused.
        if (Account.Instance.PurchaseItem(Price, currencyType))
        {
            Account.Instance.SpecialPowerAmounts[SpecialType] += PowerUpAmount;
            Account.Instance.AccountChanged();

            Account.Instance.Save();
        }
    }

}
