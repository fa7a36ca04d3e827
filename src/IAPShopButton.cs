/*
 * Keeps an IAP button's product matched to the garage menu's current item, subscribing to
 * OnItemChanged while enabled and unsubscribing when disabled.
 */
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.IAP.UI;

public class IAPShopButton : IAPButtonDefault
{
    public GarageMenu GarageMenu;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
            // Called directly so the button reflects the current item before any change event
            // fires.
            OnItemChanged();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }

    }

    protected void OnItemChanged()
    {
        if (GarageMenu.CurrentItem != null)
        {
            SetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);
        }
    }
}
