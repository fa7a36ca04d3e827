/*
 * Shows the account's current commander, reading CurrentCommandorIndex again on enable and on each
 * account change.
 */
using UnityEngine;
using UnityEngine.UI;
public class CurrentCommanderUI : CommanderBase
{
    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnAccountChanged;
        OnAccountChanged();

    }
    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnAccountChanged;
    }
    protected void OnAccountChanged()
    {
        index = Account.Instance.CurrentCommandorIndex;
        // Commanders not marked Locked always appear unlocked; locked ones appear unlocked only if
        // the account owns that index.
        if (CommanderData.Locked)
        {
            UnLocked(Account.Instance.ContainsCommandor(index), CommanderData);
        }
        else
        {
            UnLocked(true, CommanderData);
        }
        SetCommanderUI(CommanderData);
    }
}
