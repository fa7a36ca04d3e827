/*
 * Tests the game's reward features by building each screen through Runner, clicking it with
 * UIInput and asserting the Account balances and saved prefs. The daily reward, gem mine, chest
 * and wheel tests step the clock through SetClock, which saves a new time and rebuilds
 * ProtectedTime. The calendar tests use DateTime.Now and a saved last-reward time instead. Helper
 * builders attach the components each screen needs and fill its private fields by reflection
 * through Set. Most tests click, reopen or restart more than once, then check that each reward was
 * paid only once.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Audio;
using WelbeVel.DailyReward;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GemMine;
using WelbeVel.Hub;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.Serialize;
using WelbeVel.SpinTheWheel;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RewardTests : EngineTest
{
    /// <summary>
    /// Fixed noon UTC start; every SetClock call is an offset from it, so expected values such as
    /// Day1.AddHours(1).Ticks are computed against it.
    /// </summary>
    static readonly DateTime Day1 = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// xUnit makes a new instance for each test, so this setup runs before every test.
    /// </summary>
    public RewardTests()
    {
        // A closed local port: the checker fails and the protected clock keeps its saved time.
        ServerTimeChecker.HostName = "127.0.0.1";
        ServerTimeChecker.Port = 9;
        ServerTimeChecker.ConnectivityUrl = "http://127.0.0.1:9/";
        // Account must exist before any click, since every assertion reads Account.Instance.
        Runner.Build(() =>
        {
            new GameObject("Account").AddComponent<Account>();
            new GameObject("Audio").AddComponent<AudioManager>();
        });
        // Every test starts with the protected clock at Day1.
        SetClock(Day1);
    }

    /// Restarts the protected clock from a saved, server-confirmed time, as after an app restart.
    static void SetClock(DateTime utc)
    {
        // Object.Destroy only takes effect at the end of the frame, so the Step below runs one
        // frame and the old instance is gone before the new one is added.
        foreach (ProtectedTime old in Object.FindObjectsOfType<ProtectedTime>())
            Object.Destroy(old.gameObject);
        Runner.Step();
        // The saved record must be in place before the component is built, because the new
        // instance starts from it; Time holds the instant as ticks.
        SecurePlayerPrefs.SetString("ProtectorTimeData", SerializeToString.XmlSerializeToString(
            new ProtectedTime.TimeProtectorData { HasServerTime = true, Time = utc.Ticks }));
        Runner.Build(() => new GameObject("ProtectedTime").AddComponent<ProtectedTime>());
    }

    /// <summary>
    /// Looks the field up by name on the object's runtime type, public or not; a misspelled name
    /// makes GetField return null and SetValue then throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Builds a wheel of type T with a single item worth 100 soft currency, so any spin lands on
    /// it; the 2 second duration is why the spin test sees no pay after 1 second and 100 after 2.1.
    /// </summary>
    static T Wheel<T>() where T : DailySpin
    {
        T wheel = null;
        Runner.Build(() =>
        {
            var go = new GameObject("Wheel");
            wheel = go.AddComponent<T>();
            wheel.Wheel = new GameObject("Disc");
            // The image sits on the wheel's own object, while the disc, effect and button get
            // objects of their own.
            wheel.WheelImage = go.AddComponent<Image>();
            wheel.SpinEffect = new GameObject("SpinEffect");
            wheel.SpinButton = new GameObject("Spin").AddComponent<UIButton>();
            wheel.duration = 2f;
            var item = new GameObject("Cash").AddComponent<SoftCurrencyWheelItem>();
            item.Amount = 100;
            wheel.WheelItems = new WheelItemBase[] { item };
        });
        return wheel;
    }

    /// The menu's coin feedback: coins fly to the counters and pay the account as they land.
    static void FeedBack()
    {
        // The coin prefab needs both an Image and a FeedBackObject; the manager's private targets
        // are set by reflection because the helper has no other way in.
        GameObject coin = Runner.NewPrefab("Coin");
        coin.AddComponent<Image>();
        coin.AddComponent<FeedBackObject>();
        Runner.Build(() =>
        {
            var go = new GameObject("FeedBack");
            var manager = go.AddComponent<FeedBackManager>();
            Set(manager, "parent", go.transform);
            Set(manager, "feedbackObject", coin);
            Set(manager, "goldPosition", new GameObject("Gold").AddComponent<RectTransform>());
            Set(manager, "cashPosition", new GameObject("Cash").AddComponent<RectTransform>());
        });
    }

    /// <summary>
    /// Creates a reward asset whose random range is collapsed to Min = Max = amount, so a claim
    /// always pays exactly amount; the icon is a sprite built with no texture.
    /// </summary>
    static T Reward<T>(string id, int amount) where T : RewardBase
    {
        T reward = ScriptableObject.CreateInstance<T>();
        Set(reward, "_id", id);
        Set(reward, "_icon", Sprite.Create(null, default, default));
        Set(reward, "AmountMinMax", new WelbeVel.Tools.MinMaxInt { Min = amount, Max = amount });
        return reward;
    }

    /// <summary>
    /// Puts the animator, a single button and a single icon all on the card's own object.
    /// </summary>
    static DailyRewardCollectButton Card(GameObject go)
    {
        var card = go.AddComponent<DailyRewardCollectButton>();
        card.Animator = go.AddComponent<Animator>();
        card.Buttons = new[] { go.AddComponent<UIButton>() };
        card.Icons = new[] { go.AddComponent<Image>() };
        return card;
    }

    /// <summary>
    /// Four days in order: 50 gold, 70 cash, 3 gold, 9 cash; the test expects them paid one per
    /// day, so the totals run 50 hard, then 70 soft, then 53 hard.
    /// </summary>
    static DailyRewardsUI DailyRewards()
    {
        // A static flag, set here before each build because it outlives a single test.
        DailyRewardInitialize._showOnlyOnes = false;
        var data = ScriptableObject.CreateInstance<DailyRewardsData>();
        data.Days.Add(Reward<GoldReward>("gold", 50));
        data.Days.Add(Reward<MoneyReward>("cash", 70));
        data.Days.Add(Reward<GoldReward>("gold2", 3));
        data.Days.Add(Reward<MoneyReward>("cash2", 9));
        // The per-day card is a prefab that the UI spawns under SpawnParent, and the final card is
        // a separate scene object.
        DailyRewardCollectButton prefab = Card(Runner.NewPrefab("Card"));
        DailyRewardsUI ui = null;
        Runner.Build(() =>
        {
            var go = new GameObject("DailyRewards");
            ui = go.AddComponent<DailyRewardsUI>();
            ui.MaxDays = 1;
            ui.DailyRewardsData = data;
            ui.CollectButtonPrefab = prefab;
            ui.SpawnParent = go.transform;
            ui.FinalCollectButton = Card(new GameObject("Final"));
            // The initializer is handed the fully configured UI, so it is added last.
            go.AddComponent<DailyRewardInitialize>().DailyRewardsUI = ui;
        });
        return ui;
    }

    /// <summary>
    /// Clicks every card whose ButtonIndex matches, then runs five seconds so animations and the
    /// flying coins finish and pay before anything is asserted.
    /// </summary>
    static void ClickCard(int index)
    {
        foreach (DailyRewardCollectButton card in Object.FindObjectsOfType<DailyRewardCollectButton>())
            if (card.ButtonIndex == index)
                UIInput.Click(card.gameObject);
        Runner.RunSeconds(5);
    }

    [Fact]
    public void DailyRewardPaysTheDaysCardOnceAndMovesOnTheNextDay()
    {
        // The feedback manager has to exist here because payment arrives through its coins.
        FeedBack();
        DailyRewardsUI ui = DailyRewards();

        // Index 1 is not today's card and pays nothing; index 0 pays 50 gold on the first click
        // and nothing on the second.
        ClickCard(1);
        ClickCard(0);
        ClickCard(0);
        Assert.Equal(50, Account.Instance.HardCurrency);
        Assert.Equal(0, Account.Instance.SoftCurrency);

        // One day and a minute after the first claim, so the clock is clearly past the next day.
        SetClock(Day1.AddDays(1).AddMinutes(1));
        // Turning the screen off and on again stands in for reopening it, so it reads the moved
        // clock.
        ui.gameObject.SetActive(false);
        ui.gameObject.SetActive(true);
        ClickCard(1);
        ClickCard(1);
        Assert.Equal(50, Account.Instance.HardCurrency);
        Assert.Equal(70, Account.Instance.SoftCurrency);

        // The next cycle goes on with the third day's reward.
        SetClock(Day1.AddDays(2).AddMinutes(2));
        ui.gameObject.SetActive(false);
        ui.gameObject.SetActive(true);
        ClickCard(0);
        Assert.Equal(53, Account.Instance.HardCurrency);
    }

    /// The second daily reward (GamerServices): cards are claimed through their own buttons.
    static DailyCard[] Calendar(DateTime? lastRewarded = null)
    {
        // Removes any calendar from an earlier call and steps a frame so the destroy has happened
        // before a new one is built.
        foreach (DailyRewardMediator old in Object.FindObjectsOfType<DailyRewardMediator>())
            Object.Destroy(old.gameObject);
        Runner.Step();
        // The last reward time is written in the en-GB day/month/year format; with no argument the
        // saved value is left as it is.
        if (lastRewarded.HasValue)
            PlayerPrefs.SetString("LAST_REWARDED_TIME_PREFIX", lastRewarded.Value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
        // Three cards pay 100 money, 5 gold and 7 gold in that order; each card shares one Text
        // for its day, title and amount fields.
        var cards = new DailyCard[3];
        Runner.Build(() =>
        {
            var go = new GameObject("Calendar");
            for (int i = 0; i < cards.Length; i++)
            {
                var card = cards[i] = new GameObject("Card" + i).AddComponent<DailyCard>();
                card.button = card.gameObject.AddComponent<Button>();
                card.dayText = card.titelText = card.ammountText = card.gameObject.AddComponent<Text>();
            }
            go.AddComponent<DailyRewardUI>().dailyCards = cards;
            go.AddComponent<DailyRewardMediator>().Rewards = new[]
            {
                new RewardModel { RewardType = RewardType.Money, Amount = 100 },
                new RewardModel { RewardType = RewardType.Gold, Amount = 5 },
                new RewardModel { RewardType = RewardType.Gold, Amount = 7 },
            };
        });
        return cards;
    }

    /// <summary>
    /// Clicks every card, so the assertions show that only the card due today pays.
    /// </summary>
    static void ClickAll(DailyCard[] cards)
    {
        foreach (DailyCard card in cards)
            UIInput.Click(card.gameObject);
    }

    [Fact]
    public void CalendarRewardPaysTodaysCardOnceAndTheNextCardTheNextDay()
    {
        // Cleared first because it is static and would otherwise keep handlers from earlier
        // scenes.
        DailyRewardModel.OnRewardClaimed = null;
        // Opening and clicking twice pays the first card's 100 once; setting yesterday as the last
        // reward then lets the 5 gold card pay, and a further open pays nothing more.
        ClickAll(Calendar());
        ClickAll(Calendar());
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal(0, Account.Instance.HardCurrency);

        ClickAll(Calendar(DateTime.Now.AddDays(-1)));
        ClickAll(Calendar());
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal(5, Account.Instance.HardCurrency);
    }

    [Fact]
    public void ATimeCheckAfterTheCalendarOpensDoesNotGrantTheDayAgain()
    {
        DailyRewardModel.OnRewardClaimed = null;
        // Cleared so that after the calendar is built, the only handler on it is the one the
        // calendar added.
        TimeEvents.OnCheckResult = null;
        DailyCard[] cards = Calendar(DateTime.Now.AddDays(-1));
        // Raises a time check after the calendar has opened; with no subscriber the delegate would
        // be null and this call would throw.
        TimeEvents.OnCheckResult(TimeEvents.GetLastTimeCheck());
        TimeEvents.OnCheckResult = null;
        ClickAll(cards);
        // The saved day stays at 1 and only the 100 money is paid, so the late check did not grant
        // a day again.
        Assert.Equal(1, PlayerPrefs.GetInt("REWARDED_DAY_PREFIX"));
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal(0, Account.Instance.HardCurrency);
    }

    /// The store with the gem mine and a spin pack, as Resources "WelbeVel/IAP" holds them.
    static void Store()
    {
        // The static store controller is reset so the new IAPManager starts from an empty store.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var info = ScriptableObject.CreateInstance<IAPInfo>();
        var mine = ScriptableObject.CreateInstance<DefaultProduct>();
        mine.ID = mine.GlobalPlatformId = "GemMine";
        // The gem mine is a non-consumable, while the spin pack is a currency product; both use
        // the same string as ID and platform ID.
        mine.productType = UnityEngine.Purchasing.ProductType.NonConsumable;
        var spins = ScriptableObject.CreateInstance<BattleShip.IAP.IAPCurrencyProduct>();
        spins.ID = spins.GlobalPlatformId = "IAPSpinPack2";
        info.IAPProducts = new IAPProduct[] { mine, spins };
        Runner.RegisterResource("WelbeVel/IAP", info);
        Runner.Build(() => new GameObject("IAP").AddComponent<IAPManager>());
        // One frame lets the manager load the registered info before a purchase is made.
        Runner.Step();
    }

    static GemMineUI GemMine(int gemValue)
    {
        // The static gem counters are reset so earlier tests do not carry over.
        GemMineCollectedGems.CollectedGems = GemMineCollectedGems.CollectedRewards = 0;
        GameObject gem = Runner.NewPrefab("Gem");
        gem.AddComponent<RectTransform>();
        var gemUI = gem.AddComponent<GemItemUI>();
        gemUI.Value = gemValue;
        gemUI.GemImage = gem.AddComponent<Image>();
        var chests = ScriptableObject.CreateInstance<TreasuryItemsData>();
        // One chest, "Epic", with a one second wait that accepts only GemTreasure, so the test's
        // two second run is long enough to open it.
        chests.TreasureChest.Add(new TreasureChest { Id = "Epic", WaitTime = 1, SupportedTypes = new[] { typeof(GemTreasure).AssemblyQualifiedName } });
        chests.TreasuryItems.Add(ScriptableObject.CreateInstance<GemTreasure>());
        Set(chests.TreasuryItems[0], "_cardPrefab", Runner.NewPrefab("GemCard"));
        GemMineUI ui = null;
        Runner.Build(() =>
        {
            var go = new GameObject("GemMine");
            ui = go.AddComponent<GemMineUI>();
            ui.ProductId = "GemMine";
            ui.GemsPrefabs = new[] { gemUI };
            // All four positions share one RectTransform, since the tests check amounts, not where
            // gems move.
            ui.GemImageSpawn = ui.Cart = ui.StartPoint = ui.EndPoint = go.AddComponent<RectTransform>();
            ui.CartGems = new[] { new GameObject("CartGem").AddComponent<RectTransform>() };
            ui.BuyButton = new GameObject("Buy").AddComponent<UIButton>();
            ui.CollectGemsButton = new GameObject("Collect").AddComponent<UIButton>();
            ui.TreasuryItemsData = chests;
            ui.SpawnParent = new GameObject("Cards").transform;
            ui.TreasuryUI = new GameObject("TreasuryUI");
            // The treasury panel starts hidden so the tests can see it shown when a chest opens.
            ui.TreasuryUI.SetActive(false);
            ui.TreasureButton = new GameObject("Chest").AddComponent<GemMineTreasureButton>();
            ui.TreasureButton.UIButton = ui.TreasureButton.GetComponent<UIButton>();
            ui.TreasureButton.TimeImage = ui.TreasureButton.TreasureImage = new GameObject("ChestTime").AddComponent<Image>();
            ui.TreasureButton.InActive.TreasureSprite = Sprite.Create(null, default, default);
        });
        Runner.Step();
        return ui;
    }

    [Fact]
    public void BoughtGemMineFillsOverProtectedTimeAndCollectingPaysGems()
    {
        Store();
        StoreStandIn.PayNextPurchases = true;
        GemMineUI mine = GemMine(3);
        UIInput.Click(mine.BuyButton.gameObject);
        Assert.True(mine.CollectGemsButton.gameObject.activeSelf);

        SetClock(Day1.AddHours(12));
        Runner.RunSeconds(6);
        UIInput.Click(mine.CollectGemsButton.gameObject);
        // Each gem is worth 3, so 6 means two gems after twelve hours and 21 below means seven in
        // all, five more by hour 40.
        Assert.Equal(6, Account.Instance.HardCurrency);
        Assert.Equal(6, SecurePlayerPrefs.GetInt("CollectedGems"));

        SetClock(Day1.AddHours(40));
        Runner.RunSeconds(6);
        UIInput.Click(mine.CollectGemsButton.gameObject);
        Assert.Equal(21, Account.Instance.HardCurrency);
    }

    /// The gem mine screen, first opened on Day1, with the protected clock moved on by days.
    static GemMineUI GemMineAfterDays(int days)
    {
        // The mine screen is built at Day1 before the clock is moved, and one frame lets it react
        // to the new time.
        Store();
        GemMineUI mine = GemMine(3);
        SetClock(Day1.AddDays(days));
        Runner.Step();
        return mine;
    }

    [Fact]
    public void GemMineEarnsAChestAfterMaxDaysAndAClickOpensItIntoGems()
    {
        // Eight days in, one chest is waiting; clicking and waiting past its one second opens it,
        // pays 1, clears the save and spawns one card.
        GemMineUI mine = GemMineAfterDays(8);
        Assert.True(mine.TreasureButton.IsActive);
        Assert.Equal(1, GemMineTreasureSaveData.Load().Amount);

        UIInput.Click(mine.TreasureButton.gameObject);
        Runner.RunSeconds(2);
        Assert.Equal(1, Account.Instance.HardCurrency);
        Assert.Equal(0, GemMineTreasureSaveData.Load().Amount);
        Assert.Empty(ScriptableObject.CreateInstance<TreasuryItemsData>().Load());
        Assert.True(mine.TreasuryUI.activeSelf);
        Assert.Equal(1, mine.SpawnParent.childCount);
        Assert.False(mine.TreasureButton.IsActive);
    }

    [Fact]
    public void AChestStillUnlockingWhenTheScreenClosesOpensWhenItOpensAfterTheDeadline()
    {
        GemMineUI mine = GemMineAfterDays(8);
        UIInput.Click(mine.TreasureButton.gameObject);
        Runner.Step();
        // The screen is closed while the chest is still unlocking, and nothing is paid while it
        // stays closed, even past the deadline.
        mine.gameObject.SetActive(false);
        SetClock(Day1.AddDays(9));
        Runner.RunSeconds(2);
        Assert.Equal(0, Account.Instance.HardCurrency);

        // Reopening after the deadline opens the chest and pays it.
        mine.gameObject.SetActive(true);
        Runner.RunSeconds(2);
        Assert.Equal(1, Account.Instance.HardCurrency);
        Assert.Empty(ScriptableObject.CreateInstance<TreasuryItemsData>().Load());
        Assert.True(mine.TreasuryUI.activeSelf);
    }

    [Fact]
    public void GemMineChestButtonWithNoChestWaitingShowsItsTimeAndPaysNothing()
    {
        // At six days no chest is due; the fill shows six of seven, about 0.857, checked to three
        // places, and the saved start time stays at Day1.
        GemMineUI mine = GemMineAfterDays(6);
        UIInput.Click(mine.TreasureButton.gameObject);
        Runner.RunSeconds(2);
        Assert.Same(mine.TreasureButton.InActive.TreasureSprite, mine.TreasureButton.TreasureImage.sprite);
        Assert.Equal(6f / 7, mine.TreasureButton.TimeImage.fillAmount, 3);
        Assert.Equal(0, Account.Instance.HardCurrency);
        Assert.Equal(Day1.Ticks, GemMineTreasureSaveData.Load().Time);
        Assert.Empty(ScriptableObject.CreateInstance<TreasuryItemsData>().Load());
        Assert.False(mine.TreasuryUI.activeSelf);
    }

    static GemMineRewards Milestones()
    {
        // The test expects each milestone reached to add 24 hard currency from these ranges.
        var gold = ScriptableObject.CreateInstance<GemMineGemReward>();
        Set(gold, "_id", "gold");
        gold.AmountMinMax = new WelbeVel.Tools.MinMaxInt { Min = 20, Max = 20 };
        gold.GoldMinMax = new WelbeVel.Tools.MinMaxInt { Min = 4, Max = 5 };
        var data = ScriptableObject.CreateInstance<GemMineRewardsData>();
        data.RandomRewards.Add(gold);
        GameObject prefab = Runner.NewPrefab("Milestone");
        var card = prefab.AddComponent<GemMineCollectButton>();
        card.Animator = prefab.AddComponent<Animator>();
        card.Button = prefab.AddComponent<UIButton>();
        // Every public Graphic field on the card gets a child object holding a component of that
        // field's type.
        foreach (FieldInfo f in typeof(GemMineCollectButton).GetFields())
            if (typeof(Graphic).IsAssignableFrom(f.FieldType))
            {
                var child = new GameObject(f.Name);
                child.transform.SetParent(prefab.transform);
                f.SetValue(card, child.AddComponent(f.FieldType));
            }
        GemMineRewards rewards = null;
        Runner.Build(() =>
        {
            var go = new GameObject("Milestones");
            rewards = go.AddComponent<GemMineRewards>();
            rewards.GemMineRewardsData = data;
            rewards.CollectButtonPrefab = card;
            rewards.CollectArrows = Runner.NewPrefab("Arrow");
            rewards.SpawnParent = go.transform;
        });
        return rewards;
    }

    [Theory]
    [InlineData(34, 0)]
    [InlineData(35, 1)]
    [InlineData(105, 3)]
    public void EachGemMilestoneReachedPaysItsRewardOnce(int gems, int paid)
    {
        FeedBack();
        Store();
        GemMineCollectedGems.CollectedGems = GemMineCollectedGems.CollectedRewards = 0;
        GemMineCollectedGems.AddCollectedGem(gems);
        GemMineRewards rewards = Milestones();

        for (int i = 0; i < 2; i++)
        {
            foreach (GemMineCollectButton card in rewards.GetComponentsInChildren<GemMineCollectButton>())
                UIInput.Click(card.gameObject);
            Runner.RunSeconds(8);
        }
        Assert.Equal(24 * paid, Account.Instance.HardCurrency);
        Assert.Equal(paid, SecurePlayerPrefs.GetInt("CollectedRewards"));
    }

    [Fact]
    public void TappingAGemMilestoneTwiceBeforeItsClaimRunsCountsItOnce()
    {
        GemMineCollectedGems.CollectedGems = GemMineCollectedGems.CollectedRewards = 0;
        GemMineCollectedGems.AddCollectedGem(35);
        GameObject card = Milestones().GetComponentInChildren<GemMineCollectButton>().gameObject;
        // A second tap before the claim has run must not count the milestone a second time.
        UIInput.Click(card);
        UIInput.Click(card);
        Runner.RunSeconds(8);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("CollectedRewards"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PaidWheelSpinsOnlyWithSpinsAndBuyingThemNeedsPayment(bool paid)
    {
        // The next free spin is set a day ahead, so the wheel starts with no free spin and the
        // first click pays nothing.
        SecurePlayerPrefs.SetString("SpinTheWheel_NextFreeSpin", Day1.AddDays(1).Ticks.ToString());
        Store();
        StoreStandIn.PayNextPurchases = paid;
        PaidSpin wheel = Wheel<PaidSpin>();
        UIInput.Click(wheel.SpinButton.gameObject);
        Runner.RunSeconds(3);
        Assert.Equal(0, Account.Instance.SoftCurrency);

        // With payment, three bought spins are saved; one spin then pays 100 and leaves two;
        // without it nothing changes.
        wheel.BuySpins(3);
        Assert.Equal(paid ? 3 : 0, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins"));
        UIInput.Click(wheel.SpinButton.gameObject);
        Runner.RunSeconds(3);
        Assert.Equal(paid ? 100 : 0, Account.Instance.SoftCurrency);
        Assert.Equal(paid ? 2 : 0, wheel.SpinCount);

        StoreStandIn.PayNextPurchases = true;
        // Buying a different product must leave the spin count untouched.
        IAPManager.Instance.BuyProduct("GemMine");
        Assert.Equal(paid ? 2 : 0, wheel.SpinCount);
    }

    [Fact]
    public void UnlockedTreasureChestIsSavedWithItsDeadlineAndOpensIntoItsGems()
    {
        var chests = ScriptableObject.CreateInstance<TreasuryItemsData>();
        // The chest waits 3600 seconds, so its saved deadline is Day1 plus one hour in ticks.
        chests.TreasureChest.Add(new TreasureChest { Id = "Epic", WaitTime = 3600, SupportedTypes = new[] { typeof(GemTreasure).AssemblyQualifiedName } });
        chests.TreasuryItems.Add(ScriptableObject.CreateInstance<GoldTreasure>());
        chests.TreasuryItems.Add(ScriptableObject.CreateInstance<GemTreasure>());
        // Two items are offered but the chest accepts only GemTreasure; with the value set to
        // 1200, opening is expected to pay 3 hard currency.
        TreasureInfoSaveData chest = chests.GetNewRandom(true, true);
        chest.Value = 1200;
        chests.UnlockTreasure(chest);

        // A fresh instance reads back the saved state, which proves the chest was stored and not
        // just held in memory.
        TreasureInfoSaveData saved = Assert.Single(ScriptableObject.CreateInstance<TreasuryItemsData>().Load());
        Assert.Equal("Epic", saved.TreasureChestId);
        Assert.True(saved.Unlocking);
        Assert.Equal(Day1.AddHours(1).Ticks, saved.RemainingTime);

        TreasureItem gems = Assert.Single(chests.OpenTreasure("Epic"));
        gems.GetTreasury();
        Assert.Equal(3, Account.Instance.HardCurrency);
        Assert.Empty(chests.TreasureSaveData);
    }

    [Fact]
    public void SpinWheelGivesAFreeSpinEvery24HoursAndPaysTheItemWhenItStops()
    {
        DailySpin wheel = Wheel<DailySpin>();
        // A new wheel starts with 3 spins; at 23 hours no spin is added, and one minute past 24
        // hours a fourth appears.
        Assert.Equal(3, wheel.SpinCount);

        SetClock(Day1.AddHours(23));
        Runner.RunSeconds(100);
        Assert.Equal(3, wheel.SpinCount);
        SetClock(Day1.AddHours(24).AddMinutes(1));
        Runner.RunSeconds(100);
        Assert.Equal(4, wheel.SpinCount);

        // The spin takes 2 seconds, so nothing is paid after 1 second and 100 after 2.1; the count
        // drops to 3 and is saved.
        UIInput.Click(wheel.SpinButton.gameObject);
        Runner.RunSeconds(1);
        Assert.Equal(0, Account.Instance.SoftCurrency);
        Runner.RunSeconds(1.1f);
        Assert.Equal(100, Account.Instance.SoftCurrency);
        Assert.Equal(3, wheel.SpinCount);
        Assert.Equal(3, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount"));
    }

    [Fact]
    public void SpinWheelKeepsItsSpinsAcrossARestartAndAddsTheNewDaysFreeSpin()
    {
        SpinTheWheelBase wheel = null;
        Runner.Build(() => wheel = new GameObject("Wheel").AddComponent<SpinTheWheelBase>());
        // Two free spins are added before the restart, and the rebuilt wheel is expected to hold
        // one spin more than the count read here.
        wheel.AddFreeSpin(2);
        int spins = wheel.SpinCount;

        Restart();
        Runner.Build(() => wheel = new GameObject("Wheel").AddComponent<SpinTheWheelBase>());
        Assert.Equal(spins + 1, wheel.SpinCount);
    }
}
