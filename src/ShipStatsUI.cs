/*
 * Shows one upgrade slot's level for the ship selected in the garage menu, using tweened fill bars
 * and a level and value text. Awake subscribes to the menu's item changes. OnItemChanged moves the
 * stats-changed subscription to the new item and calls UpdateSlider. UpdateSlider lerps the slot
 * between the ship's min and max by level and drives the bar. SetCaptainSlider then adds the
 * current commander's share and also runs on account changes while the widget is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using DG.Tweening;
using WelbeVel;

public class ShipStatsUI : MonoBehaviour
{
    public Text Level;
    public Text BarValue;
    public Image Captain;
    public Image LevelSliderCurrent;
    public Image LevelSliderUpgrade;

    public UpgradeSlotType SlotType;
    public Ease Ease;
    public float FillDuration = .5f;

    public WelbeVel.Garage.GarageMenu GarageMenu;

    public UIButton Button;

    [Space, MenuName]
    public string UpgradeMenu;

    /// <summary>
    /// Only UpdateSlider sets this, and OnClick reads it, so a click before the first item change
    /// does nothing.
    /// </summary>
    protected ShipStats _currentStats;
    protected Tweener _currentBarTween;
    protected Tweener _upgradeBarTween;
    /// <summary>
    /// The garage item this widget is subscribed to, so the handler can be moved when the menu
    /// selects another item.
    /// </summary>
    protected GaragePlayer _oldgaragePlayer;

    public Gradient FillGradient;

    public void Awake()
    {
        if (LevelSliderCurrent != null)
        {
            LevelSliderCurrent.fillAmount = 0;
        }

        if (LevelSliderUpgrade != null)
        {
            LevelSliderUpgrade.fillAmount = 0;
        }

        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;
        }

        if (Button != null)
        {
            Button.onClick.AddListener(OnClick);
        }
    }

    protected void OnClick()
    {
        if (_currentStats != null && _currentStats.Unlocked)
        { 
            MenuManager.Instance.OpenMenu(UpgradeMenu, false, true);
        }
    }

    protected void OnEnable()
    {
        Account.Instance.OnChanged += OnAccountChanged;
        OnAccountChanged();
    }

    protected void OnDisable()
    {
        Account.Instance.OnChanged -= OnAccountChanged;
    }

    public void OnAccountChanged()
    {
        SetCaptainSlider();
    }

    public void SetCurrentLevelSlider(float value)
    {
        if (_currentBarTween != null) { _currentBarTween.Kill(); }
        // The old tween is killed first so two tweens never drive the same fillAmount. Dividing by
        // 1.2 makes 1.2 a full bar: a value of 0.6 fills 0.5, and the gradient colour is taken at
        // 0.5.
        _currentBarTween = LevelSliderCurrent.DOFillAmount(value / 1.2f, FillDuration).SetEase(Ease);

        LevelSliderCurrent.color = FillGradient.Evaluate(value / 1.2f);
    }

    public void SetCurrentLevelText(float value)
    {
        float total = GetcommanderLevel();
        // For example, a value of 0.6 with a commander total of 20 gives round(60 + 20) = 80. The
        // clamp keeps the text between 0 and 120.
        float result = Mathf.Clamp(Mathf.Round(value * 100 + total), 0, 120.00001f);
        if (BarValue != null)
        {
            BarValue.text = result.ToString();
        }
    }

    public void SetUpgradeLevel(float max, float min, int upgradeLevel)
    {
        float value = GetUpgradeLevel(max, min, upgradeLevel);
        if (_upgradeBarTween != null) { _upgradeBarTween.Kill(); }
        _upgradeBarTween = LevelSliderUpgrade.DOFillAmount(value, .7f).SetDelay(0.2f).SetEase(Ease);
    }

    public void OnItemChanged()
    {
        // The new item is subscribed before the old one is dropped. Reselecting the same item
        // leaves the subscription alone and only refreshes.
        if (_oldgaragePlayer != GarageMenu.CurrentItem)
        {
            GarageMenu.CurrentItem.OnShipStatsChanged += UpdateSlider;

            if (_oldgaragePlayer != null)
            {
                _oldgaragePlayer.OnShipStatsChanged -= UpdateSlider;
            }
        }
         
        UpdateSlider();
        _oldgaragePlayer = GarageMenu.CurrentItem;
    }

    protected void UpdateSlider()
    {
        PlayerShipData newData = GarageMenu.CurrentItem.PlayerShipData;
        _currentStats = GarageMenu.CurrentItem.ShipStats;
        float value = GetUpgradeLevel(newData.GetUpgradeLevel(SlotType, true), newData.GetUpgradeLevel(SlotType, false), _currentStats.GetUpgrade(SlotType).Level);
        SetCurrentLevelSlider(value);
        if (Level != null)
        { 
            Level.text = "LVL<Size=18>" + _currentStats.GetUpgrade(SlotType).Level + "</size>";
        }

        SetCaptainSlider();
    }

    protected float GetUpgradeLevel(float max, float min, float upgradeLevel)
    {
        // Mathf.Lerp clamps t, so levels 0 to 5 span min to max and higher levels stay at max. For
        // example, min 0.4, max 0.9 and level 2 give 0.6.
        return Mathf.Lerp(min, max, upgradeLevel / 5f);
    }
     
    protected void SetCaptainSlider()
    {
        if (GarageMenu.CurrentItem == null)
        {
            return;
        }

        PlayerShipData newData = GarageMenu.CurrentItem.PlayerShipData;
        if (newData != null)
        {
            // This reads the stats of the current ship directly, so it works before UpdateSlider has run.
            ShipStats stats = GarageMenu.CurrentItem.ShipStats;
            float value = GetUpgradeLevel(newData.GetUpgradeLevel(SlotType, true), newData.GetUpgradeLevel(SlotType, false), stats.GetUpgrade(SlotType).Level);
            float total = GetcommanderLevel(); 

            SetCurrentLevelText(value);
            if (Captain != null)
            { 
                // The commander total is added in hundredths to match the text. A value of 0.6
                // with a total of 20 fills (0.6 + 0.2) / 1.2, about 0.67, which is 80 of 120.
                Captain.DOFillAmount((value + (total / 100))  / 1.2f, FillDuration).SetEase(Ease);
            }
        }
    } 

    protected float GetcommanderLevel()
    {
        // GarageMenu.CurrentItem must be non-null here. Each commander value point counts as 5 on
        // the text's hundred-based scale.
        if (GarageMenu.CurrentItem.PlayerShipData != null)
        {
            CommanderDataObject commander = Database.Instance.Commanders[Account.Instance.CurrentCommandorIndex];
            if (commander != null)
            {
                return commander.GetCommanderValue(SlotType) * 5;
            }
        }

        return 0;
    }
}
