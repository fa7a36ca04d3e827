/*
 * Commander card in a selection screen. Awake fills the stats UI, writes the prices on the
 * purchase buttons and wires up the buttons. While the card is enabled it follows
 * Account.OnChanged to update the selection highlight and its locked state. A commander counts as
 * unlocked when its data is not Locked or when the account contains its index. Buying calls
 * Account.PurchaseItem with the price in the chosen currency and unlocks the commander only when
 * that call returns true.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;
using UnityEngine.UI;
using WelbeVel.Utility;
using UnityEngine.Purchasing;

public class CommanderUI : CommanderBase
{
    public Image Selected;
    [Space]
    public UIButton HardCurrencyButton;
    public UIButton SoftCurrencyButton;
    public UIButton SelectButton;
    
    private void Awake()
    {
        SetCommanderUI(CommanderData);
        
        if (HardCurrencyButton != null)
        {
            HardCurrencyButton.Text.text = CommanderData.HardCurrency.ToString();
            HardCurrencyButton.onClick.AddListener(() => { PurchaseCommander(CurrencyType.HardCurrency); });
        }
        if(SoftCurrencyButton != null)
        {
            // Only the soft-currency price is formatted through ConvertToMoney; the hard-currency
            // price is shown as a plain integer.
            SoftCurrencyButton.Text.text = UtilityFunctions.ConvertToMoney(CommanderData.SoftCurrency).ToString();
            SoftCurrencyButton.onClick.AddListener(() => { PurchaseCommander(CurrencyType.SoftCurrency); });
        }
            
        if (SelectButton != null)
            SelectButton.onClick.AddListener(OnSelect);
    }

    protected void OnEnable()
    {
        Singleton<Account>.Instance.OnChanged += OnAccountChanged;
        // Refreshes at once, because account changes made while the card was disabled were not
        // heard.
        OnAccountChanged();
    }
    protected void OnDisable()
    {
        // Unsubscribing stops the Account singleton from calling back into a disabled card.
        Singleton<Account>.Instance.OnChanged -= OnAccountChanged;
    }
    protected void OnAccountChanged()
    {
        if(Selected != null)
            Selected.gameObject.SetActive(Singleton<Account>.Instance.CurrentCommandorIndex == index);

        if(CommanderData.Locked)
        {
            UnLocked(Singleton<Account>.Instance.ContainsCommandor(index), CommanderData);
        }
        else
        {
            UnLocked(true, CommanderData);
        }
    }

    protected override void UnLocked(bool value, CommanderDataObject commanderData)
    {
        base.UnLocked(value, commanderData);
        if (SelectButton != null)
            SelectButton.Interactable = value;
        if (HardCurrencyButton != null)
            HardCurrencyButton.gameObject.SetActive(!value && CommanderData.HardCurrency != 0);
        if(SoftCurrencyButton != null)
            SoftCurrencyButton.gameObject.SetActive(!value && CommanderData.SoftCurrency != 0);
    }

    protected void OnSelect()
    {
        Singleton<Account>.Instance.CurrentCommandorIndex = index;
    }
    protected void PurchaseCommander(CurrencyType currencyType)
    {
        if (Singleton<Account>.Instance.PurchaseItem(currencyType == CurrencyType.SoftCurrency ? CommanderData.SoftCurrency : CommanderData.HardCurrency, currencyType))
        {
            Singleton<Account>.Instance.UnlockCommandor(index);
        }
    }
}
