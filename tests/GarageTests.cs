/*
 * Tests the garage and its upgrade, commander, flag and special-power purchases, reward coins and
 * the affordable-tank message, using a menu built by hand. BuildGarage saves the balances and ship
 * index first, so the Account reads them when it wakes. It then wires the Database, the
 * MenuManager with its message box and Shop menu, the garage and one stats bar into fields the
 * tests reuse. Other builders add upgrade or commander UI on top. Each test clicks buttons and
 * then checks balances, saved strings and which objects are active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Garage;
using WelbeVel.Pool.Impl;
using WelbeVel.UI;
using Xunit;

public class GarageTests : EngineTest
{
    /// <summary>
    /// These are set by the builders. xUnit makes a new instance for each test, so they never carry
    /// over between tests.
    /// </summary>
    GarageMenu garage;
    GameObject boat, messageBox, shop;
    ShipStatsUI stats;
    CommanderUI commander;
    CurrentCommanderUI current;

    // The menu as the scene holds it: Account, Database (a tank outside the shop first), MenuManager
    // with its message box and Shop menu, the garage with Next and buy buttons, one stats bar.
    void BuildGarage(int soft = 0, int hard = 0, int shipIndex = 0)
    {
        // With the default of 0 for each, the account starts with an empty wallet on tank index 0.
        SecurePlayerPrefs.SetInt("SoftCurrency", soft);
        SecurePlayerPrefs.SetInt("HardCurrency", hard);
        SecurePlayerPrefs.SetInt("CurrentShipIndex", shipIndex);
        boat = Runner.NewPrefab("Boat");
        boat.AddComponent<Rigidbody>();
        boat.AddComponent<GaragePlayer>();
        Runner.Build(() =>
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<Account>().ShopMenu = "Shop";
            var db = managers.AddComponent<Database>();
            // Mission_Tank sits at index 0 and is not a shop item, so the garage opens on A even
            // at index 0. A is unlocked and free, B costs 1000 soft or 20 hard, and C costs 5000
            // soft or 80 hard.
            db.Tanks.AddRange(new[] { Tank("Mission_Tank", false, 0, 0), Tank("A", true, 0, 0, false), Tank("B", true, 1000, 20), Tank("C", true, 5000, 80) });
            // Commander index 0 is free; index 1 costs 500 soft or 10 hard and carries 0.4 on its
            // primary gun.
            db.Commanders.Add(Commander("Free", false, 0, 0, 0));
            db.Commanders.Add(Commander("Rommel", true, 500, 10, 0.4f));
            shop = new GameObject("Shop", typeof(RectTransform));
            shop.AddComponent<UISwitchMenu>();
            shop.SetActive(false);
            messageBox = new GameObject("MessageBox", typeof(RectTransform));
            messageBox.SetActive(false);
            var menus = managers.AddComponent<MenuManager>();
            // Shop is the only menu, and the account names it as ShopMenu, so the Yes answer after
            // a gold refusal has a menu to open.
            menus.Menus = new[] { (RectTransform)shop.transform };
            menus.MessageBoxRect = (RectTransform)messageBox.transform;
            menus.MessageTitle = new GameObject("Title").AddComponent<Text>();
            menus.MessageText = new GameObject("Text").AddComponent<Text>();
            // The answer buttons are children of the message box so tests can find them by name
            // under it.
            menus.OkayButton = Button("Okay", messageBox);
            menus.YesButton = Button("Yes", messageBox);
            menus.NoButton = Button("No", messageBox);
            garage = new GameObject("Garage").AddComponent<GarageMenu>();
            garage.ID = "Garage";
            garage.BoatPrefab = boat;
            garage.ItemParent = new GameObject("Items").transform;
            garage.NextButton = Button("Next");
            garage.DailyRewardText = garage.gameObject.AddComponent<Text>();
            garage.SoftCurrencyButton = Button("BuySoft");
            garage.HardCurrencyButton = Button("BuyHard");
            Set(garage, ("AdOffer", new GameObject("AdOffer")));
            stats = new GameObject("PrimaryBar").AddComponent<ShipStatsUI>();
            stats.GarageMenu = garage;
            stats.LevelSliderCurrent = new GameObject("Fill").AddComponent<Image>();
            stats.BarValue = new GameObject("Value").AddComponent<Text>();
        });
        // One step after the build, before any test reads the garage's current item.
        Runner.Step();
    }

    static UIButton Button(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        // Only message box answers pass a parent here; other buttons stay at the root.
        if (parent != null) go.transform.SetParent(parent.transform);
        var b = go.AddComponent<UIButton>();
        // Each button gets a Text, so code that writes a label, such as the next upgrade price,
        // has one to write to.
        b.Text = go.AddComponent<Text>();
        return b;
    }

    // Sets [SerializeField] private fields as the scene file would.
    static void Set(object o, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
            o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);
    }

    static Database.Tank Tank(string id, bool shopItem, int soft, int hard, bool locked = true)
    {
        var data = ScriptableObject.CreateInstance<PlayerShipData>();
        (data.UIFriendlyName, data.SoftCurrency, data.HardCurrency, data.Locked) = (id, soft, hard, locked);
        (data.PrimaryGunLvlMin, data.PrimaryGunLvlMax, data.AutomaticGunLvlMin, data.AutomaticGunLvlMax) = (0.2f, 1f, 0.2f, 1f);
        (data.ArmorLvlMin, data.ArmorLvlMax, data.SpeedLvlMin, data.SpeedLvlMax) = (0.2f, 1f, 0.2f, 1f);
        // Every slot gets five steps priced 100, 200, 300, 400 and 500, which is where the upgrade
        // tests' prices come from.
        data.UpgradeItems = System.Enum.GetValues(typeof(UpgradeSlotType)).Cast<UpgradeSlotType>().Select(s => new PlayerShipData.UpgradeInfo
        {
            UpgradeSlot = s,
            UpgradeCurrencys = Enumerable.Range(1, 5).Select(i => new PlayerShipData.UpgradeCurrency { Currency = 100 * i }).ToArray()
        }).ToArray();
        // The tank holds ShipObject with its data, plus a Hull child carrying ShipInfo, a renderer
        // and one track renderer.
        var prefab = Runner.NewPrefab(id);
        prefab.AddComponent<ShipObject>().ShipData = data;
        var hull = new GameObject("Hull");
        hull.transform.SetParent(prefab.transform);
        var info = hull.AddComponent<ShipInfo>();
        info.MeshRenderer = hull.AddComponent<MeshRenderer>();
        var track = new GameObject("Track");
        track.transform.SetParent(hull.transform);
        info.Tracks = new[] { track.AddComponent<MeshRenderer>() };
        return new Database.Tank { ID = id, Prefab = prefab, ShopItem = shopItem };
    }

    static CommanderDataObject Commander(string name, bool locked, int soft, int hard, float primary)
    {
        var c = ScriptableObject.CreateInstance<CommanderDataObject>();
        (c.Name, c.Locked, c.SoftCurrency, c.HardCurrency, c.PrimaryGun) = (name, locked, soft, hard, primary);
        return c;
    }

    /// <summary>
    /// Stats are saved as an XML string under the tank id plus _Stats; an empty result means
    /// nothing was saved.
    /// </summary>
    static string Stats(string id) => SecurePlayerPrefs.GetString(id + "_Stats", "");

    [Theory]
    [InlineData(CurrencyType.SoftCurrency, 1000, 0)]
    [InlineData(CurrencyType.HardCurrency, 0, 20)]
    public void NextShowsTheNextShopTankAndBuyingItTakesThePriceAndUnlocksIt(CurrencyType currency, int soft, int hard)
    {
        BuildGarage(soft, hard);
        // The garage opens on A, the first shop tank, skipping the non-shop tank at index 0.
        Assert.Equal("A", garage.CurrentItem.ShipID);

        UIInput.Click(garage.NextButton.gameObject);
        Assert.Equal("B", garage.CurrentItem.ShipID);
        // Next also moves the account's ship index, which now points at B's position, 2, in the
        // Tanks list.
        Assert.Equal("B", Database.Instance.Tanks[Account.Instance.CurrentShipIndex].ID);
        Assert.True(garage.SoftCurrencyButton.gameObject.activeSelf);

        UIInput.Click((currency == CurrencyType.SoftCurrency ? garage.SoftCurrencyButton : garage.HardCurrencyButton).gameObject);

        // Each row holds exactly B's price in one currency. The purchase must leave both balances
        // at 0, mark B unlocked in memory and in its saved XML, and hide the buy button.
        Assert.Equal((0, 0), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        Assert.True(garage.CurrentItem.ShipStats.Unlocked);
        Assert.Contains("<Unlocked>true</Unlocked>", Stats("B"));
        Assert.False(garage.SoftCurrencyButton.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(CurrencyType.SoftCurrency, "Okay")]
    [InlineData(CurrencyType.HardCurrency, "Yes")]
    public void TooLittleMoneyBuysNothingAndTheMessageBoxOffersTheShopForGold(CurrencyType currency, string answer)
    {
        // 999 soft and 19 hard are each one short of B's 1000 and 20.
        BuildGarage(999, 19);
        UIInput.Click(garage.NextButton.gameObject);
        UIInput.Click((currency == CurrencyType.SoftCurrency ? garage.SoftCurrencyButton : garage.HardCurrencyButton).gameObject);

        Assert.Equal((999, 19), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        Assert.False(garage.CurrentItem.ShipStats.Unlocked);
        // A refused purchase writes no stats for B.
        Assert.Equal("", Stats("B"));
        Assert.True(messageBox.activeSelf);
        GameObject button = messageBox.transform.Find(answer).gameObject;
        Assert.True(button.activeSelf);
        UIInput.Click(button);
        Assert.False(messageBox.activeSelf);
        // Only the gold refusal offers the Shop, and its Yes opens it; Okay after the soft refusal
        // just closes the box.
        Assert.Equal(currency == CurrencyType.HardCurrency, shop.activeSelf);
    }

    [Fact]
    public void GarageOpensOnTheSavedTankWhoseIndexPlayerReads()
    {
        // Index 3 is C in the Tanks list built above.
        BuildGarage(shipIndex: 3);
        Assert.Equal("C", garage.CurrentItem.ShipID);
        Assert.Equal(3, Account.Instance.CurrentShipIndex);
    }

    [Fact]
    public void AStatsBarEnabledAfterTheGaragePickedAShipShowsThatShipsValue()
    {
        BuildGarage();
        // This armor bar is enabled after the garage has already picked its ship. It must still
        // show that ship's value and log no null reference.
        ShipStatsUI late = null;
        Runner.Build(() =>
        {
            late = new GameObject("ArmorBar").AddComponent<ShipStatsUI>();
            (late.GarageMenu, late.SlotType) = (garage, UpgradeSlotType.Armor);
            late.BarValue = new GameObject("Value").AddComponent<Text>();
        });

        Assert.Equal("20", late.BarValue.text);
        Assert.False(Logged("NullReferenceException"));
    }

    /// <summary>
    /// Adds an upgrade item for one slot with a single toggle button and points the shared stats
    /// bar at the same slot. It clicks the toggle so the slot is selected before the test clicks
    /// Upgrade.
    /// </summary>
    UpgradeItemUI BuildUpgrade(UpgradeSlotType slot)
    {
        UpgradeItemUI upgrade = null;
        Runner.Build(() =>
        {
            var toggles = new GameObject("Slots").AddComponent<UIToggleGroup>();
            toggles.UIButtons = new[] { Button("Slot") };
            stats.SlotType = slot;
            upgrade = new GameObject("Upgrade").AddComponent<UpgradeItemUI>();
            (upgrade.SlotType, upgrade.GarageMenu, upgrade.UIToggleGroup, upgrade.ShipStatsUI) = (slot, garage, toggles, stats);
            upgrade.UpradeButton = Button("Upgrade");
            // Five bar images, one per upgrade step.
            upgrade.UpgradeBarImages = Enumerable.Range(0, 5).Select(i => new GameObject("Bar" + i).AddComponent<Image>()).ToArray();
            stats.LevelSliderUpgrade = new GameObject("Preview").AddComponent<Image>();
        });
        Runner.Step();
        UIInput.Click(upgrade.UIToggleGroup.UIButtons[0].gameObject);
        return upgrade;
    }

    [Theory]
    [InlineData(UpgradeSlotType.PrimairyGun)]
    [InlineData(UpgradeSlotType.SecondaryGun)]
    [InlineData(UpgradeSlotType.Armor)]
    [InlineData(UpgradeSlotType.Speed)]
    public void AnUpgradeTakesItsPriceRaisesTheLevelSavesAndFillsTheBar(UpgradeSlotType slot)
    {
        BuildGarage(soft: 250);
        UpgradeItemUI upgrade = BuildUpgrade(slot);
        // A second of runtime before and after the click gives the bar time to move, so the fill
        // comparison sees the new level.
        Runner.RunSeconds(1);
        float before = stats.LevelSliderCurrent.fillAmount;

        UIInput.Click(upgrade.UpradeButton.gameObject);
        Runner.RunSeconds(1);

        // 250 minus the first step's 100 leaves 150. The level becomes 1 in memory and in A's
        // saved XML, and the button shows the next step's price, 200.
        Assert.Equal(150, Account.Instance.SoftCurrency);
        Assert.Equal(1, garage.CurrentItem.ShipStats.GetUpgrade(slot).Level);
        Assert.Equal(1, WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<ShipStats>(Stats("A")).GetUpgrade(slot).Level);
        Assert.True(stats.LevelSliderCurrent.fillAmount > before);
        Assert.Equal("200", upgrade.UpradeButton.Text.text);
    }

    [Fact]
    public void TheFifthLevelIsTheLastTheButtonOffers()
    {
        BuildGarage(soft: 10000);
        UpgradeItemUI upgrade = BuildUpgrade(UpgradeSlotType.Armor);
        // Six clicks against five steps. The five steps cost 1500 in all, leaving 8500, and the
        // sixth click must take nothing because the button stops being interactable at level 5.
        for (int i = 0; i < 6; i++)
            UIInput.Click(upgrade.UpradeButton.gameObject);

        Assert.Equal(5, garage.CurrentItem.ShipStats.GetUpgrade(UpgradeSlotType.Armor).Level);
        Assert.Equal(10000 - 100 - 200 - 300 - 400 - 500, Account.Instance.SoftCurrency);
        Assert.False(upgrade.UpradeButton.Interactable);
    }

    /// <summary>
    /// Builds the buy and select buttons for commander index 1, and the panel that shows the
    /// current commander's name.
    /// </summary>
    void BuildCommanders()
    {
        Runner.Build(() =>
        {
            commander = new GameObject("Rommel").AddComponent<CommanderUI>();
            commander.index = 1;
            (commander.SoftCurrencyButton, commander.HardCurrencyButton, commander.SelectButton) = (Button("Soft"), Button("Hard"), Button("Select"));
            current = new GameObject("Current").AddComponent<CurrentCommanderUI>();
            current.Name = current.gameObject.AddComponent<Text>();
        });
    }

    [Fact]
    public void ABoughtCommanderCanBeSelectedAndRaisesTheStats()
    {
        BuildGarage(soft: 600, hard: 15);
        BuildCommanders();
        string bar = stats.BarValue.text;

        // Selecting a commander that has not been bought leaves the selection at 0.
        UIInput.Click(commander.SelectButton.gameObject);
        Assert.Equal(0, Account.Instance.CurrentCommandorIndex);

        // 15 hard minus the 10 price leaves 5, and soft stays 600. The unlock is saved as an XML
        // list holding 1, and the soft buy button hides.
        UIInput.Click(commander.HardCurrencyButton.gameObject);
        Assert.Equal((600, 5), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        Assert.True(Account.Instance.ContainsCommandor(1));
        Assert.Contains("<int>1</int>", SecurePlayerPrefs.GetString("UnlockedCommandors", ""));
        Assert.False(commander.SoftCurrencyButton.gameObject.activeSelf);

        UIInput.Click(commander.SelectButton.gameObject);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("CurrentCommandorIndex", 0));
        Assert.Equal("Rommel", current.Name.text);
        // Selecting the bought commander saves index 1, shows its name and must raise the primary
        // bar by exactly 2.
        Assert.Equal(float.Parse(bar) + 2, float.Parse(stats.BarValue.text));
    }

    [Fact]
    public void ACommanderCostingMoreThanTheBalanceStaysLocked()
    {
        // 499 soft is one short of the 500 price. The purchase is refused with the message box,
        // and the select click afterwards changes nothing.
        BuildGarage(soft: 499);
        BuildCommanders();
        UIInput.Click(commander.SoftCurrencyButton.gameObject);
        UIInput.Click(commander.SelectButton.gameObject);
        Assert.False(Account.Instance.ContainsCommandor(1));
        Assert.Equal((499, 0), (Account.Instance.SoftCurrency, Account.Instance.CurrentCommandorIndex));
        Assert.True(messageBox.activeSelf);
    }

    [Theory]
    [InlineData(25, true)]
    [InlineData(24, false)]
    public void BuyingAFlagForGoldUnlocksItAndFliesIt(int gold, bool bought)
    {
        BuildGarage(hard: gold);
        var uk = new Texture();
        var defaultTexture = new Texture();
        // Default is in the Special category. UK has its own texture, and the rows show that 25
        // gold buys it while 24 does not.
        Database.Instance.Flags.Add(new Database.Flag { ID = "Default", FlagCat = FlagCategory.Special });
        Database.Instance.Flags.Add(new Database.Flag { ID = "UK", Texture = uk });
        Flag flag = null;
        FlagShop flags = null;
        UIButton buy = null;
        Runner.Build(() =>
        {
            var cloth = new GameObject("Flag");
            cloth.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
            flag = cloth.AddComponent<Flag>();
            flag.Default = defaultTexture;
            flags = new GameObject("FlagShop").AddComponent<FlagShop>();
            flags.CurrentFlagImage = new GameObject("Current").AddComponent<Image>();
            (flags.NextButton, flags.PreviousButton) = (Button("Next"), Button("Previous"));
            var slot = new GameObject("Slot");
            new GameObject("Purchase").transform.SetParent(slot.transform);
            new GameObject("Owned").transform.SetParent(slot.transform);
            var icon = new GameObject("Icon");
            icon.transform.SetParent(slot.transform);
            flags.Icons = new[] { icon.AddComponent<Image>() };
            buy = Button("BuyUK", slot);
            buy.onClick.AddListener(() => flags.Purchase(0));
        });
        Runner.Step();
        Assert.Same(defaultTexture, flag.GetComponent<SkinnedMeshRenderer>().material.mainTexture);

        UIInput.Click(buy.gameObject);
        flags.gameObject.SetActive(false);

        // With 25 gold the purchase spends it all, appends UK to the space-separated unlock list,
        // makes UK current and puts its texture on the cloth. With 24 gold nothing changes and the
        // message box opens.
        Assert.Equal(bought ? 0 : gold, Account.Instance.HardCurrency);
        Assert.Equal(bought ? "Default UK" : "Default", SecurePlayerPrefs.GetString("FlagUnlocks", ""));
        Assert.Equal(bought ? "UK" : "Default", SecurePlayerPrefs.GetString("CurrentFlag", ""));
        Assert.Same(bought ? uk : defaultTexture, flag.GetComponent<SkinnedMeshRenderer>().material.mainTexture);
        Assert.Equal(!bought, messageBox.activeSelf);
    }

    [Fact]
    public void PurchaseSpecialPowerBuysOneAndSavesTheStock()
    {
        BuildGarage(soft: 300);
        UIButton button = null;
        Runner.Build(() =>
        {
            button = Button("BuyRepair");
            var buy = button.gameObject.AddComponent<PurchaseSpecialPower>();
            (buy.SpecialType, buy.Price) = (SpecialType.Repair, 200);
        });
        // Two clicks at 200 each against 300 soft. The first buys one repair and leaves 100; the
        // second is refused, so the saved stock is 1 and the message box is up.
        UIInput.Click(button.gameObject);
        UIInput.Click(button.gameObject);

        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("Repair", 0));
        Assert.True(messageBox.activeSelf);
    }

    [Theory]
    [InlineData(FeedBackInfo.FeedBackType.Cash, 25)]
    [InlineData(FeedBackInfo.FeedBackType.Gold, 7)]
    public void RewardCoinsFlyToTheCounterAndPayAsTheyLand(FeedBackInfo.FeedBackType type, int amount)
    {
        BuildGarage();
        // The coin prefab carries a RectTransform, an Image and FeedBackObject, which is what the
        // manager spawns and flies.
        var coin = Runner.NewPrefab("Coin");
        coin.AddComponent<RectTransform>();
        coin.AddComponent<Image>();
        coin.AddComponent<FeedBackObject>();
        Runner.Build(() =>
        {
            var go = new GameObject("FeedBack");
            go.AddComponent<ComponentPool>();
            var manager = go.AddComponent<FeedBackManager>();
            var counter = new GameObject("Counter", typeof(RectTransform));
            counter.transform.position = new Vector3(3, 4, 0);
            // Gold and cash both fly to the same counter at (3, 4, 0), so one setup serves both
            // rows.
            Set(manager, ("parent", go.transform), ("feedbackObject", coin), ("goldPosition", counter.transform), ("cashPosition", counter.transform));
        });
        int Balance() => type == FeedBackInfo.FeedBackType.Cash ? Account.Instance.SoftCurrency : Account.Instance.HardCurrency;

        int deployed = 0;
        // Coins leave 0.1 s apart at speed 40. After half a second the balance must be partly paid
        // with the deploy callback not yet run. It must then reach the full amount, and the
        // callback must run exactly once, still once a second later.
        FeedBackManager.spawnFeedback(new FeedBackInfo().setType(type).setAmount((ulong)amount).setSpeed(40).setCurveOffsetX(5).setCurveOffsetY(3)
            .setSpread(0).setLimitFeedback(true).setLimitAmount(20).setTimeBetweenDeploy(0.1f).addOnDeployCallback(() => deployed++));
        Assert.Equal(0, Balance());
        Runner.RunSeconds(0.5f);
        Assert.InRange(Balance(), 1, amount - 1);
        Assert.Equal(0, deployed);
        Assert.True(Runner.RunUntil(() => Balance() == amount, 10));
        Runner.RunSeconds(1);
        Assert.Equal(amount, Balance());
        Assert.Equal(1, deployed);
    }

    [Theory]
    [InlineData(4, 1000, true, 0)]
    [InlineData(0, 1000, false, 1)]
    [InlineData(4, 999, false, 4)]
    public void TheTankAffordableMessageShowsOnTheFifthChanceAndOpensThatTank(int timesNotShown, int soft, bool shown, int timesAfter)
    {
        // The counter is saved before the build. With 4 and B's 1000 price affordable, the tab
        // shows and the counter resets to 0. With 0 and the price affordable, it rises to 1. With
        // 999, which cannot afford B, it stays at 4.
        PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", timesNotShown);
        BuildGarage(soft: soft);
        GameObject tab = null;
        Runner.Build(() =>
        {
            var layout = new GameObject("UnlockMessage").AddComponent<UnlockMessageLayout>();
            tab = new GameObject("Tab");
            tab.SetActive(false);
            Set(layout, ("tab", tab), ("bt_cancel", Button("Cancel", tab)), ("bt_checkout", Button("Checkout", tab)), ("bt_close", Button("Close", tab)));
            var manager = new GameObject("UnlockMessageManager").AddComponent<UnlockMessageManager>();
            Set(manager, ("shopItem", boat), ("messageTab", layout), ("inMenu", true), ("garageMenu", garage), ("useSoftCurreny", true));
        });
        Runner.Step(2);

        Assert.Equal(shown, tab.activeSelf);
        Assert.Equal(timesAfter, PlayerPrefs.GetInt("NEWUNLOCK_TIMENOTSHOWEN"));
        if (!shown) return;
        // Checkout closes the tab and moves the garage to B, the tank it offered.
        UIInput.Click(tab.transform.Find("Checkout").gameObject);
        Assert.False(tab.activeSelf);
        Assert.Equal("B", garage.CurrentItem.ShipID);
    }
}
