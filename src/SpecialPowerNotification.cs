/*
 * Keeps a text label showing how many of one special power the account holds, refreshing whenever
 * the account reports a change. OnEnable subscribes and refreshes at once, so the label is current
 * before the first change event.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class SpecialPowerNotification : MonoBehaviour 
{
    public Text NotificationText;
    public Color NormalColor = Color.white;
    public Color EmptyColor = Color.red;
    
    public SpecialType SpecialType;

    void OnEnable () 
    {
        Singleton<Account>.Instance.OnChanged += OnChanged;
        OnChanged();
    }

    void OnDisable()
    {
        Singleton<Account>.Instance.OnChanged -= OnChanged;
    }

    void OnChanged()
    {
        if (NotificationText != null)
        {
            if (Singleton<Account>.Instance.SpecialPowerAmounts.ContainsKey(SpecialType))
            {
                int amount = Singleton<Account>.Instance.SpecialPowerAmounts[SpecialType];
                NotificationText.text =  amount.ToString();
                // Zero, and any negative count, shows in EmptyColor.
                NotificationText.color = amount > 0 ? NormalColor : EmptyColor;
            }
            else
            {
                // A type with no entry in the account is shown as empty.
                NotificationText.text = "0";
                NotificationText.color = EmptyColor;
            }
        }
    }
}
