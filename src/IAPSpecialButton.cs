/*
 * Shows a special-offer purchase button that follows the garage's selected item. Each time the
 * selection changes, the offer switches to that item's IAP id and a reward-bonus label is shown or
 * hidden. The offer timer text is wrapped in a localized, styled prefix.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.IAP.SpecialOffers.UI;

public class IAPSpecialButton : IAPButtonSpecialOffer {
    public GarageMenu GarageMenu;
    public GameObject RewardModifierObject;
    public Text RewardModifier;

    /// <summary>
    /// Runs OnItemChanged once right after subscribing, so the button matches the current selection
    /// without waiting for a change.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        if (GarageMenu != null) {
            GarageMenu.OnItemChanged += OnItemChanged;
            OnItemChanged();
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        if (GarageMenu != null) {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }
    }

    protected void OnItemChanged() {
        if (GarageMenu.CurrentItem != null) {
            SetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);

            if (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier > 1) {
                RewardModifierObject.SetActive(true);

                // A multiplier of 1.5 gives (1.5 - 1) * 100 = 50, shown as +50% REWARDS.
                float reward = (GarageMenu.CurrentItem.PlayerShipData.RewardMultiplier - 1f) * 100;
                RewardModifier.text = "+" + reward + "% REWARDS";
            } else {
                RewardModifierObject.SetActive(false);
            }
        }
    }

    protected override void SetTimeText(string time) {
        if (TimerText != null) {
            TimerText.text =
                "<size=14>" + ScriptLocalization.Get("IAP Screen/Special Offer Timer Text") + "</size><color=red> "
                + time + "</color>";
        }
    }
}
