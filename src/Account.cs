/*
 * Stores and restores the player account as a singleton: currencies, control settings, ship,
 * faction, commander and flag selections, unlocked commanders and special-power stock. Most
 * property setters write straight to PlayerPrefs or SecurePlayerPrefs and raise OnChanged, while
 * Save writes the account in one pass and flushes it with ZPlayerPrefs.Save. Awake calls Load, and
 * the control getters also call Load if they are read first. Gameplay reaches the account through
 * EventManager events subscribed in OnEnable: pickups add currency, special clicks spend stock,
 * and control-setup requests read or replace the control choices.
 */
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Serialize;
using WelbeVel.UI;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;

public class Account : Singleton<Account>
{
    /// <summary>
    /// Menu opened from the insufficient-gold dialog in PurchaseItem.
    /// </summary>
    [Header("Menus"), MenuName]
    public string ShopMenu;

    [SerializeField]
    protected bool _autoaim = true;

    /// <summary>
    /// Set at the start of Load; the control getters check it so a read before Awake returns stored
    /// values rather than inspector defaults.
    /// </summary>
    protected bool _loaded;

    [SerializeField]
    protected int _hardCurrency;

    [SerializeField]
    protected int _softCurrency;

    [SerializeField]
    protected ControlType _rotateControls = ControlType.Touch;

    [SerializeField]
    protected ThrottleType _movementControls = ThrottleType.Joystick;

    /// <summary>
    /// Gold; the setter persists the new value securely and raises OnChanged on every assignment,
    /// pickups included.
    /// </summary>
    public int HardCurrency
    {
        get { return _hardCurrency; }
        set
        {
            _hardCurrency = value;
            SecurePlayerPrefs.SetInt("HardCurrency", _hardCurrency);
            AccountChanged();
        }
    }

    /// <summary>
    /// Cash; persisted and announced the same way as HardCurrency.
    /// </summary>
    public int SoftCurrency
    {
        get { return _softCurrency; }
        set
        {
            _softCurrency = value;

            SecurePlayerPrefs.SetInt("SoftCurrency", _softCurrency);
            AccountChanged();
        }
    }

    /// <summary>
    /// Has no backing field: each read and write goes to SecurePlayerPrefs, and a missing key reads
    /// as true because the default is 1.
    /// </summary>
    public bool CanShowAd
    {
        get
        {
            return SecurePlayerPrefs.GetInt("CanShowAd", 1) == 1;
        }
        set
        {
            SecurePlayerPrefs.SetInt("CanShowAd", value ? 1 : 0);
        }
    }

    /// <summary>
    /// When true, Save writes nothing, though the individual property setters still persist their
    /// own values.
    /// </summary>
    public bool IgnoreSave
    {
        get;
        set;
    }

    /// <summary>
    /// The control setters store with plain PlayerPrefs rather than SecurePlayerPrefs and raise
    /// OnChanged.
    /// </summary>
    public ControlType RotateControls
    {
        get
        {
            if (!_loaded)
            {
                Load();
            }
            return _rotateControls;
        }
        set
        {
            _rotateControls = value;
            PlayerPrefs.SetInt("RotateControls", (int)_rotateControls);
            AccountChanged();
        }
    }

    public bool AutoAim
    {
        get
        {
            if (!_loaded)
            {
                Load();
            }
            return _autoaim;
        }
        set
        {
            _autoaim = value;
            PlayerPrefs.SetInt("AutoAim", _autoaim ? 1 : 0);
            AccountChanged();
        }
    }

    public ThrottleType MovementControls
    {
        get
        {
            if (!_loaded)
            {
                Load();
            }
            return _movementControls;
        }
        set
        {
            _movementControls = value;
            PlayerPrefs.SetInt("MovementControls", (int)_movementControls);
            AccountChanged();
        }
    }

    public const int MaxUpgradeLevel = 5;

    /// <summary>
    /// Invoked through AccountChanged after currency, control, ship, commander, unlock or
    /// special-stock changes.
    /// </summary>
    public System.Action OnChanged;

    /// <summary>
    /// Indices of unlocked commanders, kept free of duplicates by UnlockCommandor and stored as XML
    /// by Save.
    /// </summary>
    protected List<int> _unlockedCommandors = new List<int>();

    protected int _currentShipIndex;

    protected int _currentFactionIndex;

    protected int _currentCommandorIndex;

    protected string _currentFlag;

    public int CurrentShipIndex
    {
        get { return _currentShipIndex; }
        set
        {
            _currentShipIndex = value;
            SaveShipIndex();
            AccountChanged();
        }
    }

    /// <summary>
    /// Persisted with plain PlayerPrefs and, unlike the other selections, raises no OnChanged.
    /// </summary>
    public int CurrentFactionIndex
    {
        get { return _currentFactionIndex; }
        set
        {
            _currentFactionIndex = value;
            PlayerPrefs.SetInt("CurrentFactionIndex", _currentFactionIndex);
        }
    }

    /// <summary>
    /// Writes and notifies only when the index actually changes, so reassigning the same commander
    /// is silent.
    /// </summary>
    public int CurrentCommandorIndex
    {
        get { return _currentCommandorIndex; }
        set
        {
            if (_currentCommandorIndex != value)
            {
                _currentCommandorIndex = value;
                SecurePlayerPrefs.SetInt("CurrentCommandorIndex", _currentCommandorIndex);
                AccountChanged();
            }
        }
    }

    /// <summary>
    /// Held only in memory until Save writes it; Load restores it, using "Default" when the key is
    /// absent.
    /// </summary>
    public string CurrentFlag
    {
        get
        {
            return _currentFlag;
        }
        set
        {
            if (_currentFlag != value)
            {
                _currentFlag = value;
            }
        }
    }

    /// <summary>
    /// Filled by Load with one entry per SpecialType value; indexing a key it has not filled
    /// throws.
    /// </summary>
    public Dictionary<SpecialType, int> SpecialPowerAmounts = new Dictionary<SpecialType, int>();

    /// <summary>
    /// Load runs here, and again after a lazy Load from a control property read before Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        IgnoreSave = false;
        Load();
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled account stops
    /// reacting to gameplay events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnMovementControlSetup += EventManager_OnRequestMovementControls;
        EventManager.OnMovementSetupChanged += EventManager_OnMovementControlsChanged;
        EventManager.OnRequestRotateControlSetup += EventManager_OnRequestRotateControlSetup;
        EventManager.OnRotateControlSetupChanged += EventManager_OnRotateControlSetupChanged;
        EventManager.OnPickup += EventManager_OnPickup;

        EventManager.OnSpecialClick += EventManager_OnSpecialClicked;
        EventManager.OnRequestSpecialAmount += EventManager_OnRequestSpecialAmount;
    }

    private void OnDisable()
    {
        EventManager.OnMovementControlSetup -= EventManager_OnRequestMovementControls;
        EventManager.OnMovementSetupChanged -= EventManager_OnMovementControlsChanged;
        EventManager.OnRequestRotateControlSetup -= EventManager_OnRequestRotateControlSetup;
        EventManager.OnRotateControlSetupChanged -= EventManager_OnRotateControlSetupChanged;
        EventManager.OnPickup -= EventManager_OnPickup;

        EventManager.OnSpecialClick -= EventManager_OnSpecialClicked;
        EventManager.OnRequestSpecialAmount -= EventManager_OnRequestSpecialAmount;
    }

    /// <summary>
    /// Example: with 100 cash, a price of 150 gives -50 and fails with a message; a price of 80
    /// leaves 20, which the setter persists and announces.
    /// </summary>
    public virtual bool PurchaseItem(int value, CurrencyType currencyType)
    {
        var currency = currencyType == CurrencyType.SoftCurrency ? Account.Instance.SoftCurrency : Account.Instance.HardCurrency;
        var test = currency - value;
        if (test < 0)
        {
            if (currencyType == CurrencyType.HardCurrency)
            {
                // Localized texts fall back to built-in English when the lookup returns null or
                // empty.
                var message = I2.Loc.ScriptLocalization.Get("Messages/Not Enough Gold Message");
                if (string.IsNullOrEmpty(message))
                {
                    message = "You don't have enough Gold in this purchase, buy more in the Store?";
                }

                var title = I2.Loc.ScriptLocalization.Get("Messages/Insufficient Funds Title");
                if (string.IsNullOrEmpty(title))
                {
                    title = "Insufficient Funds";
                }
                // Choosing yes opens the shop menu and selects its first tab; a missing menu rect
                // skips the selection.
                MenuManager.Instance.MessageBox(message, title, MessageType.YesNo, () =>
                {
                    var info = MenuManager.Instance.OpenMenu(ShopMenu, false, true);
                    if (info.MenuRect != null)
                    {
                        info.MenuRect.GetComponent<UISwitchMenu>().SetSelection(0);
                    }
                });
            }
            else
            {
                // Cash shortfalls only get an Okay box, with no shop shortcut.
                var message = I2.Loc.ScriptLocalization.Get("Messages/Not Enough Cash Message");
                if (string.IsNullOrEmpty(message))
                {
                    message = "You don't have enough Cash for this purchase, have you considered buying it with Gold?";
                }

                var title = I2.Loc.ScriptLocalization.Get("Messages/Insufficient Funds Title");
                if (string.IsNullOrEmpty(title))
                {
                    title = "Insufficient Funds";
                }
                MenuManager.Instance.MessageBox(message, title, MessageType.Okay);
            }
            return false;
        }
        else
        {
            // The clamp keeps the stored balance from going below zero.
            if (currencyType == CurrencyType.HardCurrency)
            {
                HardCurrency = Mathf.Max(Account.Instance.HardCurrency - value, 0);
            }
            else
            {
                SoftCurrency = Mathf.Max(Account.Instance.SoftCurrency - value, 0);
            }
        }
        return true;
    }

    /// <summary>
    /// Raises OnChanged and saves even when the commander was already unlocked.
    /// </summary>
    public void UnlockCommandor(int index)
    {
        if (!_unlockedCommandors.Contains(index))
        {
            _unlockedCommandors.Add(index);
        }
        AccountChanged();
        Save();
    }

    public bool ContainsCommandor(int index)
    {
        return _unlockedCommandors.Contains(index);
    }

    private void EventManager_OnPickup(PickupType pickup, float amount)
    {
        // Amounts are truncated by the int cast, so a 2.9 gold pickup adds 2; other pickup types
        // are ignored.
        switch (pickup)
        {
            case PickupType.Gold:
                HardCurrency += (int)amount;
                break;
            case PickupType.Cash:
                SoftCurrency += (int)amount;
                break;
        }
    }

    private void EventManager_OnRequestSpecialAmount(System.Action<SpecialType, int> item)
    {
        // Casts each index 0..n-1 to SpecialType, so it relies on the enum values running
        // consecutively from zero, matching the keys Load fills.
        for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++)
        {
            item((SpecialType)i, SpecialPowerAmounts[(SpecialType)i]);
        }
    }

    private void EventManager_OnSpecialClicked(SpecialType item, int amount)
    {
        // This tank uses the flamethrower without spending stock: the use is forwarded and no
        // count changes.
        if (item == SpecialType.Flamethrower && Database.Instance.Tanks[CurrentShipIndex].ID == "UK_Crocodile")
        {
            EventManager.SpecialUsed(item, amount);
            return;
        }
        // Needs a positive request and stock left. Example: stock 1 and amount 3 leave stock 0,
        // while SpecialUsed still receives 3.
        if (amount > 0 && SpecialPowerAmounts[item] > 0)
        {
            SpecialPowerAmounts[item] = Math.Max(SpecialPowerAmounts[item] - amount, 0);
            EventManager.SpecialUsed(item, amount);
            AccountChanged();
        }
    }

    private void EventManager_OnRequestMovementControls(System.Action<int> cb)
    {
        cb((int)_movementControls);
    }

    /// <summary>
    /// Assigns the field directly, so no OnChanged is raised; Save persists it unless IgnoreSave is
    /// set.
    /// </summary>
    private void EventManager_OnMovementControlsChanged(int item)
    {
        _movementControls = (ThrottleType)item;
        Save();
    }

    /// <summary>
    /// Reads through the property, so this may trigger a lazy Load.
    /// </summary>
    private void EventManager_OnRequestRotateControlSetup(System.Action<int> cb)
    {
        cb((int)RotateControls);
    }

    /// <summary>
    /// The setter persists and notifies immediately, then Save writes the rest of the account.
    /// </summary>
    private void EventManager_OnRotateControlSetupChanged(int item)
    {
        RotateControls = (ControlType)item;
        Save();
    }

    /// <summary>
    /// Writes each special count without flushing; only Save calls ZPlayerPrefs.Save.
    /// </summary>
    public void SaveSpecials()
    {
        for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++)
        {
            SecurePlayerPrefs.SetInt(((SpecialType)i).ToString(), SpecialPowerAmounts[(SpecialType)i]);
        }
    }

    public void Save()
    {
        if (!IgnoreSave)
        {
            PlayerPrefs.SetInt("RotateControls", (int)RotateControls);
            PlayerPrefs.SetInt("AutoAim", _autoaim ? 1 : 0);
            PlayerPrefs.SetInt("MovementControls", (int)MovementControls);

            SecurePlayerPrefs.SetInt("HardCurrency", _hardCurrency);
            SecurePlayerPrefs.SetInt("SoftCurrency", _softCurrency);
            SecurePlayerPrefs.SetInt("CurrentShipIndex", CurrentShipIndex);

            SecurePlayerPrefs.SetInt("CurrentCommandorIndex", _currentCommandorIndex);
            // The commander list is stored as an XML string.
            SecurePlayerPrefs.SetString("UnlockedCommandors", SerializeToString.XmlSerializeToString(_unlockedCommandors));
            SecurePlayerPrefs.SetString("CurrentFlag", _currentFlag);

            for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++)
            {
                SecurePlayerPrefs.SetInt(((SpecialType)i).ToString(), SpecialPowerAmounts[(SpecialType)i]);
            }

            // Flushes all the writes queued above to storage.
            ZPlayerPrefs.Save();
        }
    }

    public void Load()
    {
        // Set first so that control getters reached while loading do not start Load again.
        _loaded = true;

        // Controls.
        RotateControls = (ControlType)PlayerPrefs.GetInt("RotateControls", 1);
        // Like the rotate setting above, these assignments run the property setters, so loading
        // writes each control back to PlayerPrefs and raises OnChanged for each of the three.
        AutoAim = PlayerPrefs.GetInt("AutoAim", 1) == 1;
        MovementControls = (ThrottleType)PlayerPrefs.GetInt("MovementControls", 1);

        // Currencies and selections are assigned to fields directly and raise no events.
        _hardCurrency = SecurePlayerPrefs.GetInt("HardCurrency", 0);
        _softCurrency = SecurePlayerPrefs.GetInt("SoftCurrency", 0);
        _currentShipIndex = SecurePlayerPrefs.GetInt("CurrentShipIndex", 0);

        _currentCommandorIndex = SecurePlayerPrefs.GetInt("CurrentCommandorIndex", 0);
        // An empty list replaces a null deserialization result.
        _unlockedCommandors = SerializeToString.XmlDeserializeFromString<List<int>>(SecurePlayerPrefs.GetString("UnlockedCommandors", string.Empty)) ?? new List<int>();
        _currentFactionIndex = PlayerPrefs.GetInt("CurrentFactionIndex", 0);
        _currentFlag = SecurePlayerPrefs.GetString("CurrentFlag", "Default");

        for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++)
        {
            SpecialPowerAmounts[(SpecialType)i] = SecurePlayerPrefs.GetInt(((SpecialType)i).ToString(), 0);
        }
    }

    /// <summary>
    /// Writes only the ship index, without flushing; the CurrentShipIndex setter calls it.
    /// </summary>
    public void SaveShipIndex()
    {
        SecurePlayerPrefs.SetInt("CurrentShipIndex", _currentShipIndex);
    }

    /// <summary>
    /// Invokes OnChanged only when something is subscribed.
    /// </summary>
    public void AccountChanged()
    {
        if (OnChanged != null)
        {
            OnChanged();
        }
    }

}
