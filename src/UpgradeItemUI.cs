/*
 * Drives one upgrade slot row of the garage screen for the tank GarageMenu currently shows.
 * OnItemChanged is the central refresh: it runs on enable, on start, when the garage item changes
 * and when a toggle in UIToggleGroup is selected. It redraws the level bar and the price button
 * and, while this row's toggle is selected, previews the next level on the tank and in
 * ShipStatsUI. _wasSelected records that a preview is applied, so that deselecting or disabling
 * restores the tank's current set and clears the stats. OnClick buys the next level through
 * Account, saves the tank and refreshes the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.UI;

public class UpgradeItemUI : MonoBehaviour
{
	#region Unity Methods

	protected void Awake()
	{
		if (UpradeButton != null)
			UpradeButton.onClick.AddListener(OnClick);
	}

	protected void Start()
	{
		if (GarageMenu != null)
		{
			OnItemChanged();
		}
	}

	/// <summary>
	/// Subscriptions last from enable to disable, so a hidden row gets no refresh until it is
	/// enabled again, when the call below brings it up to date.
	/// </summary>
	protected void OnEnable()
	{
		if (GarageMenu != null)
			GarageMenu.OnItemChanged += OnItemChanged;

		if(UIToggleGroup != null)
			UIToggleGroup.OnSelected += OnToggleSelected;

		OnItemChanged();
	}

	protected void OnDisable()
	{
		if (GarageMenu != null)
			GarageMenu.OnItemChanged -= OnItemChanged;

		if (UIToggleGroup != null)
			UIToggleGroup.OnSelected -= OnToggleSelected;

		// Undoes a preview left by OnItemChanged, so a disabled row does not leave the next-level
		// set on the tank.
		if (_wasSelected && _currentSlotInfo != null)
		{
			GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
			ShipStatsUI.SetUpgradeLevel(0, 0, 0);
			_wasSelected = false;
		}
	}

	protected void OnDestroy()
	{
		if (GarageMenu != null)
			GarageMenu.OnItemChanged -= OnItemChanged;

	}

	#endregion

	#region Callbacks

	private void OnToggleSelected(int index)
	{
		OnItemChanged();
	}

	protected void OnItemChanged()
	{
		if (GarageMenu == null
			|| GarageMenu.CurrentItem == null)
			return;

		// Needs an upgrade entry for SlotType in the tank's stats; the level read here drives all
		// of the UI below.
		_currentSlotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades
			.Find(x => x.SlotType == SlotType);

		// update ui levels
		SetUILevel(_currentSlotInfo.Level, UIToggleGroup.SelectedIndex == ToggleGroupIndex);

		PlayerShipData playerShipData = GarageMenu.CurrentItem.PlayerShipData;

		// update icon + text
		PlayerShipData.UpgradeInfo upgradeInfo = Array.Find(playerShipData.UpgradeItems, x => x.UpgradeSlot == SlotType);
		if (upgradeInfo != null)
		{
			SetButtonInfomation(upgradeInfo, _currentSlotInfo.Level);
		}

		// Preview branch: the stats show level + 1 capped at 5, and the tank gets the set for that
		// next level, so at level 2 the preview is level 3.
		if (UIToggleGroup.SelectedIndex == ToggleGroupIndex)
		{
			// update tank stats of upgrade
			ShipStatsUI.SetUpgradeLevel(
				playerShipData.GetUpgradeLevel(SlotType, true),
				playerShipData.GetUpgradeLevel(SlotType, false),
				Mathf.Clamp(_currentSlotInfo.Level + 1, 0, 5));

			// update set
			GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level + 1, true);

			_wasSelected = true;
		}
		else
		{
			// Reverts only when this row applied the preview, so rows that were never selected do
			// not reset the tank's set.
			if (_wasSelected)
			{
				GarageMenu.CurrentItem.CreateNewSet(SlotType, _currentSlotInfo.Level, false);
                ShipStatsUI.SetUpgradeLevel(0, 0, 0);
				_wasSelected = false;
			}
		}
	}

    protected void OnClick()
    {
        PlayerShipData.UpgradeCurrency upgradeCurrency = GetUpgradeInfo();
        // Nothing changes unless PurchaseItem succeeds. On success the level is raised on the slot
        // info object found in the tank's stats, and then the tank is saved.
        if (Singleton<Account>.Instance.PurchaseItem(upgradeCurrency.Currency, upgradeCurrency.CurrencyType))
        {
            // -- Update UI -- //
            _currentSlotInfo.Level += 1;

            // -- Update Tank Prefab in garage. -- //
            GarageMenu.CurrentItem.Save(); // player pref.
            OnItemChanged();
        }
    }

    #endregion

    protected PlayerShipData.UpgradeCurrency GetUpgradeInfo()
    {
        UpgradeSlotInfo slotInfo = GarageMenu.CurrentItem.ShipStats.Upgrades.Find (x => x.SlotType == SlotType);
        PlayerShipData.UpgradeInfo upgradeInfo = Array.Find(GarageMenu.CurrentItem.PlayerShipData.UpgradeItems, x => x.UpgradeSlot == SlotType);

		// Scaling the level to the array range and back gives the rounded, clamped level: with 5
		// prices, level 2 gives 2/4*4 = 2, and level 7 is clamped to index 4.
		int currencyIndex = Mathf.RoundToInt(((float)slotInfo.Level / ((float)upgradeInfo.UpgradeCurrencys.Length - 1)) * ((float)upgradeInfo.UpgradeCurrencys.Length - 1));
		currencyIndex = Mathf.Clamp(currencyIndex, 0, upgradeInfo.UpgradeCurrencys.Length - 1);

		if (upgradeInfo.UpgradeCurrencys.Length == 0)
			return null;

		return upgradeInfo.UpgradeCurrencys[currencyIndex];
	}

	protected void SetButtonInfomation (PlayerShipData.UpgradeInfo upgradeInfo, int level)
	{
		// If the upgrade in full...
		if (level == 5)
		{
			if (UpradeButton != null)
				UpradeButton.Text.text = I2.Loc.ScriptLocalization.Get("Upgrade Menu/Full Label");

			if (GoldIcon != null)
				GoldIcon.SetActive(false);
			if (MoneyIcon != null)
				MoneyIcon.SetActive(false);

			return;
		}

		// Get upgrade info..
		int currencyIndex = Mathf.RoundToInt(((float)level / ((float)upgradeInfo.UpgradeCurrencys.Length - 1)) * ((float)upgradeInfo.UpgradeCurrencys.Length - 1));
		currencyIndex = Mathf.Clamp(currencyIndex, 0, upgradeInfo.UpgradeCurrencys.Length - 1);

		// set gui
		if (upgradeInfo.UpgradeCurrencys.Length > 0)
		{
			PlayerShipData.UpgradeCurrency currentUpgradeInfo = upgradeInfo.UpgradeCurrencys[currencyIndex];
			if (UpradeButton != null)
				UpradeButton.Text.text = currentUpgradeInfo.Currency.ToString();

			// The icon matching the price's currency type is shown and the other is hidden.
			if (GoldIcon != null)
				GoldIcon.SetActive(currentUpgradeInfo.CurrencyType == CurrencyType.HardCurrency);
			if (MoneyIcon != null)
				MoneyIcon.SetActive(currentUpgradeInfo.CurrencyType == CurrencyType.SoftCurrency);
		}
	}

	public void SetUILevel(int level, bool active)
	{
		// Setup image.
		for (int i = 0; i < UpgradeBarImages.Length; i++)
		{
			// On the active row, bars 0 to level show and the bar at level uses LockedColor as the
			// one to buy next, so level 2 shows bars 0 to 2 with bar 2 locked. On an inactive row
			// only the bars below level show, all in UnlockedColor.
			if (active)
			{
				UpgradeBarImages[i].gameObject.SetActive(i <= level);
				UpgradeBarImages[i].color = i != level ? UnlockedColor : LockedColor;
			}
			else
			{
				UpgradeBarImages[i].gameObject.SetActive(i < level);
				UpgradeBarImages[i].color = UnlockedColor;
			}
		}

		// Setup text
		for (int i = 0; i < UpgradeText.Length; i++)
		{
			if (active)
			{
				// Only the text at the current level shows, and only on the active row.
				UpgradeText[i].gameObject.SetActive(i == level);
			}
			else
			{
				UpgradeText[i].gameObject.SetActive(false);
			}
		}

		if (UpradeButton != null)
			UpradeButton.Interactable = (level != UpgradeBarImages.Length);
	}

	#region Variables

	[Header("Upgrade UI")]
	public Image[] UpgradeBarImages;
	public Text[] UpgradeText;
	public Color LockedColor;
	public Color UnlockedColor;

	[Header("Button")]
	public UIButton UpradeButton;
	public GameObject GoldIcon;
	public GameObject MoneyIcon;

	[Header("Settings")]
	public UpgradeSlotType SlotType;
	public GarageMenu GarageMenu;

	[Header("ToggleGroup Settings")]
	protected UpgradeSlotInfo _currentSlotInfo;
	public UIToggleGroup UIToggleGroup;
	public int ToggleGroupIndex;

	protected bool _wasSelected;

	[Space]
	public ShipStatsUI ShipStatsUI;

	#endregion
}

/// <summary>
/// Serializable pair of an upgrade slot type and the level bought for it; OnClick increments Level
/// directly.
/// </summary>
[Serializable]
public class UpgradeSlotInfo
{
	public int Level;
	public UpgradeSlotType SlotType;
}
