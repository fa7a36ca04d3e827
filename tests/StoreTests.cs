/*
 * Exercises the menu's store, special offers, ads, rate prompt, outside links and analytics. Each
 * test builds products as ScriptableObjects, registers an IAPInfo as the "WelbeVel/IAP" resource
 * and loads the menu scene. It then clicks buttons through UIInput, advances frames or seconds
 * with Runner, and asserts on Account, player prefs, logs, recorded ad calls, opened URLs and
 * analytics events. StoreStandIn.PayNextPurchases, AdsStandIn.Finish and AdsStandIn.Ready decide
 * how purchases and videos end. The first test shows that a purchase made before PayNextPurchases
 * is set ends as UserCancelled.
 */
using System;
using System.Linq;
using System.Reflection;
using BattleShip.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.IAP.UI;
using WelbeVel.LoadingScreen;
using WelbeVel.MoreGames;
using WelbeVel.SpinTheWheel;
using WelbeVel.TimeHelper;
using WelbeVel.UI;
using Xunit;
using Analytics = UnityEngine.Analytics.Analytics;

public class StoreTests : EngineTest
{
    // The store controller is static in IAPManager, as in Unity; each test is a fresh app start.
    public StoreTests() => typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    static T Product<T>(string id, ProductType type = ProductType.Consumable, Action<T> set = null) where T : IAPProduct
    {
        var p = ScriptableObject.CreateInstance<T>();
        p.ID = id;
        p.GlobalPlatformId = "global." + id;
        p.platformIds = new[] { new PlatformId { Id = "android." + id, Platform = Platform.Android }, new PlatformId { Id = "ios." + id, Platform = Platform.Iphone } };
        p.productType = type;
        set?.Invoke(p);
        return p;
    }

    // The IAP asset in Resources and the menu scene with its managers.
    static IAPInfo Menu(IAPProduct[] products, params SpecialOfferBase[] offers)
    {
        var info = ScriptableObject.CreateInstance<IAPInfo>();
        info.IAPProducts = products;
        info.SpecialOffers = offers;
        // Registered before LoadScene, so the asset is in place when the menu scene's managers
        // start.
        Runner.RegisterResource("WelbeVel/IAP", info);
        SceneManager.LoadScene(GameScenes.Menu);
        Runner.Step();
        return info;
    }

    /// <summary>
    /// UIButton is added before the IAPButton subtype, and the ProductId is set when the component
    /// is added.
    /// </summary>
    static GameObject BuyButton<T>(string id) where T : IAPButton => GameScenes.Build("Buy " + id, go =>
    {
        GameScenes.Add<UIButton>(go);
        GameScenes.Add<T>(go, b => b.ProductId = id);
    });

    /// <summary>
    /// Joins the menu message box as "Title: Text", for example "IAP Error: OnPurchaseFailed: FAIL.
    /// UserCancelled".
    /// </summary>
    static string Message => MenuManager.Instance.MessageTitle.text + ": " + MenuManager.Instance.MessageText.text;

    [Fact]
    public void BuyingAGoldPackGrantsItOnlyWhenTheStoreIsPaid()
    {
        var gold = Product<IAPCurrencyProduct>("gold", set: p => { p.Amount = 500; p.Titel = "Gold Pack"; });
        Menu(new IAPProduct[] { gold });
        var button = BuyButton<IAPButtonDefault>("gold");

        // Paying is still off here, so the click fails, grants nothing and shows the error
        // message.
        UIInput.Click(button);
        Runner.Step();
        Assert.Equal(0, Account.Instance.HardCurrency);
        Assert.False(gold.IsPurchased);
        Assert.Equal("IAP Error: OnPurchaseFailed: FAIL. UserCancelled", Message);

        StoreStandIn.PayNextPurchases = true;
        UIInput.Click(button);
        Runner.Step();
        // A paid purchase adds the 500 hard currency and records it in secure prefs. It marks
        // "IAPProduct_gold" in PlayerPrefs, shows the product title, turns ads off and logs a
        // transaction with a price of 0.
        Assert.Equal(500, Account.Instance.HardCurrency);
        Assert.Equal(500, SecurePlayerPrefs.GetInt("PurchasedIAPCurrency", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("IAPProduct_gold", 0));
        Assert.StartsWith("Gold Pack: ", Message);
        Assert.False(Account.Instance.CanShowAd);
        Assert.Contains("\"Payload\":\"android.gold\"", gold.product.receipt);
        Assert.Contains("Transaction gold 0 ", Analytics.Events);
    }

    [Fact]
    public void APaidStarterPackGrantsItsTankCurrencyAndPowers()
    {
        var tank = Product<ShipProduct>("tiger", ProductType.NonConsumable, p => p.ShipName = "DE_Tiger");
        var pack = Product<StarterPackProduct>("starter", ProductType.NonConsumable, p =>
        {
            p.Ships = new[] { "tiger" };
            p.HardCurrency = 50;
            p.SoftCurrency = 2000;
            p.RepairAmount = 3;
        });
        Menu(new IAPProduct[] { tank, pack });
        // Soft currency and repairs are kept as baselines because the account may not start at
        // zero for them. Hard currency is compared with 50 directly, as the first test sees it
        // start at 0.
        int soft = Account.Instance.SoftCurrency, repairs = Account.Instance.SpecialPowerAmounts[SpecialType.Repair];

        StoreStandIn.PayNextPurchases = true;
        UIInput.Click(BuyButton<IAPButtonDefault>("starter"));
        Runner.Step();

        // The pack names ship product "tiger", and its stats are stored under that product's
        // ShipName, "DE_Tiger".
        Assert.Contains("Unlocked", SecurePlayerPrefs.GetString("DE_Tiger_Stats", ""));
        Assert.True(tank.IsPurchased && pack.IsPurchased);
        Assert.Equal(50, Account.Instance.HardCurrency);
        Assert.Equal(soft + 2000, Account.Instance.SoftCurrency);
        Assert.Equal(repairs + 3, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
    }

    [Fact]
    public void AnOwnedProductsButtonIsDisabledAndDoesNotBuyAgain()
    {
        var noAds = Product<NoAdsProduct>("noads", ProductType.NonConsumable);
        Menu(new IAPProduct[] { noAds });
        // Marked owned after the menu loads, and the button is set to DisableInteractable.
        noAds.IsPurchased = true;
        var button = GameScenes.Build("Buy", go =>
        {
            GameScenes.Add<UIButton>(go);
            GameScenes.Add<IAPButtonDefault>(go, b => { b.ProductId = "noads"; b.ProductPurchaseState = IAPButton.ButtonState.DisableInteractable; });
        });

        // Paying is on, so only the button state keeps the purchase from happening. The null
        // receipt shows no purchase took place.
        StoreStandIn.PayNextPurchases = true;
        UIInput.Click(button);
        Runner.Step();
        Assert.False(button.GetComponent<UIButton>().Interactable);
        Assert.Null(noAds.product.receipt);
    }

    [Theory]
    [InlineData(true, "RestorePurchases FAIL. Not supported on this platform. Current = Android")]
    [InlineData(false, "--- FailPurchaseProduct:RestorePurchases FAIL. Not initialized")]
    public void RestorePurchasesAnswersForThisPlatformOrFailsBeforeTheStoreIsUp(bool products, string log)
    {
        // With no products the store cannot initialize, so restore reports that it is not
        // initialized. With a product it initializes, and restore fails as unsupported on Android.
        var info = Menu(products ? new IAPProduct[] { Product<NoAdsProduct>("noads") } : new IAPProduct[0]);
        // Turned on so the store's messages reach the log that Logged searches.
        info.ShowDebugLogs = true;
        var restore = GameScenes.Build("Restore", go =>
        {
            GameScenes.Add<UIButton>(go);
            // DisableIfNotIOS is cleared so the button stays usable on Android.
            GameScenes.Add<IAPButtonRestorePurchases>(go, r => r.DisableIfNotIOS = false);
        });
        Runner.Step();

        UIInput.Click(restore);
        Assert.True(Logged(log));
        Assert.Equal(!products, Logged("Initialize failed. FailureReason:NoProductsAvailable"));
    }

    /// <summary>
    /// One offer for the given weekday, with a custom countdown that the tests read back as about
    /// 120 minutes and no delay before the next offer. DefaultProduct "gold" is what GetProduct
    /// returns when no offer runs.
    /// </summary>
    static DailyOffer Offer(DayOfWeek day, params string[] products)
    {
        var offer = ScriptableObject.CreateInstance<DailyOffer>();
        offer.ID = "daily";
        offer.DefaultProduct = "gold";
        offer.Offers.Add(new DailyOfferInfo { Week = day, CustomTime = true, CountDownTime = new TimeInfo(0, 2), NextOfferDelay = new TimeInfo(), ProductIds = products.ToList() });
        return offer;
    }

    static GameObject OfferButton(string offerId) => GameScenes.Build("Offer", go =>
    {
        GameScenes.Add<UIButton>(go);
        GameScenes.Add<IAPButtonCurrentSpecialOffer>(go, b =>
        {
            b.ProductId = offerId;
            b.SpecialOfferGameObject = go;
            // The timer text lives on its own object, so the countdown can be read apart from the
            // button.
            b.TimerText = GameScenes.Add<Text>(new GameObject("Timer"));
        });
    });

    [Fact]
    public void TodaysDailyOfferCountsDownOnItsButtonAndSellsThroughTheStore()
    {
        var gold = Product<IAPCurrencyProduct>("gold", set: p => p.Amount = 100);
        var gems = Product<IAPCurrencyProduct>("gems", set: p => p.Amount = 900);
        var offer = Offer(DateTime.Now.DayOfWeek, "gold", "gems");
        Menu(new IAPProduct[] { gold, gems }, offer);
        var go = OfferButton("daily");
        var button = go.GetComponent<IAPButtonCurrentSpecialOffer>();
        // Three steps let the offer start and the button pick up its product and timer.
        Runner.Step(3);
        Assert.True(offer.IsSpecialOffer);
        Assert.Same(gems, button.IAPProduct);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("DailyOffer_Index_daily", -1));
        // A fresh offer has 119 to 120 minutes left, and the timer shows it in red as 01:59:.
        Assert.InRange(offer.GetCountDownTime().TotalMinutes, 119, 120);
        Assert.Contains("<color=red> 01:59:", button.TimerText.text);

        StoreStandIn.PayNextPurchases = true;
        UIInput.Click(go);
        Runner.Step();
        // Buying through the offer button grants the offered gems, 900, not the default gold.
        Assert.Equal(900, Account.Instance.HardCurrency);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(0, true)]
    public void NoOfferRunsOnOtherDaysOrWhenAllItsProductsAreOwned(int daysAhead, bool owned)
    {
        var gold = Product<IAPCurrencyProduct>("gold");
        var tank = Product<ShipProduct>("tiger", ProductType.NonConsumable);
        var offer = Offer(DateTime.Now.AddDays(daysAhead).DayOfWeek, "tiger");
        // Nullable so that raised.Value throws if OnNewOffer never fired, which makes the test
        // also require the event.
        bool? raised = null;
        offer.OnNewOffer += (o, isOffer) => raised = isOffer;
        // Set before Menu so ownership is known when the offer is first evaluated.
        tank.IsPurchased = owned;
        Menu(new IAPProduct[] { gold, tank }, offer);
        Runner.Step(2);

        Assert.False(raised.Value);
        Assert.False(offer.IsSpecialOffer);
        Assert.Same(gold, offer.GetProduct());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnOfferWithAnEndDayRunsInsideItsWindow(bool countsFromActivation)
    {
        var offer = Offer(DateTime.Now.DayOfWeek, "gold");
        // EndDay 3 gives a three-day window. The offer runs today whether the days count from
        // activation or not.
        offer.Offers[0].EndDay = 3;
        offer.Offers[0].CountDaysAfterActivate = countsFromActivation;
        Menu(new IAPProduct[] { Product<IAPCurrencyProduct>("gold") }, offer);
        Runner.Step(3);

        Assert.True(offer.IsSpecialOffer);
    }

    [Theory]
    [InlineData(30, false)]
    [InlineData(-30, true)]
    public void ASavedOfferResumesItsCountdownOrStartsAnewOnceExpired(int minutesLeft, bool expired)
    {
        // One end time, 30 minutes after or before now, serves as both the countdown and the
        // next-offer delay in the saved data.
        long end = DateTime.Now.AddMinutes(minutesLeft).Ticks;
        SecurePlayerPrefs.SetInt("DailyOffer_Index_daily", 0);
        SecurePlayerPrefs.SetString("DailyOffer_OffersDataList_daily", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(
            new System.Collections.Generic.List<DailyOfferData> { new DailyOfferData { CurrentProduct = 0, CountDownTime = end, NextOfferDelay = end, EndDay = DateTime.Now.AddDays(1).Ticks } }));
        var offer = Offer(DateTime.Now.DayOfWeek, "gold");
        Menu(new IAPProduct[] { Product<IAPCurrencyProduct>("gold") }, offer);
        Runner.Step(3);

        Assert.True(offer.IsSpecialOffer);
        // A saved countdown 30 minutes ahead resumes at 29 to 30 minutes. One 30 minutes past
        // restarts at 119 to 120 minutes and sends the "has expired" event.
        Assert.InRange(offer.GetCountDownTime().TotalMinutes, expired ? 119 : 29, expired ? 120 : 30);
        Assert.Equal(expired, Analytics.Events.Contains("CustomEvent Purchases Name=Special Offer gold has expired"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoadingAMissionShowsTheBannerAndAnInterstitialUnlessAPurchaseClearedAds(bool bought)
    {
        Menu(new IAPProduct[] { Product<NoAdsProduct>("noads", ProductType.NonConsumable) });
        if (bought)
        {
            StoreStandIn.PayNextPurchases = true;
            UIInput.Click(BuyButton<IAPButtonDefault>("noads"));
        }
        // Over three minutes pass, because the next test shows that no interstitial appears within
        // three minutes of the last one. Calls are cleared so that only the mission load's calls
        // remain.
        Runner.RunSeconds(181f);
        AdsStandIn.Calls.Clear();

        LoadInScenes.Instance.StartScenes();
        Runner.RunSeconds(5f);

        // The banner is shown and then hidden in both cases, but the interstitial appears only if
        // noads was not bought. The loading overlay is off again after 5 seconds.
        Assert.Equal(new[] { "ShowBanner", "HideBanner" }, AdsStandIn.Calls.Where(c => c.Contains("Banner")));
        Assert.Equal(!bought, AdsStandIn.Calls.Contains("ShowInterstitial"));
        Assert.False(LoadingScreen.Instance.OverLay.activeSelf);
    }

    [Fact]
    public void NoInterstitialWithinThreeMinutesOfTheLastAndTheNextIsRequested()
    {
        Menu(new IAPProduct[0]);
        Runner.RunSeconds(181f);
        LoadInScenes.Instance.StartScenes();
        Runner.RunSeconds(5f);
        // This second load comes within three minutes of the first, so it shows no interstitial.
        EventManager.LoadNextMission();
        Runner.RunSeconds(5f);
        Assert.Single(AdsStandIn.Calls, "ShowInterstitial");

        // Three minutes on, the next load shows the interstitial that the first one requested.
        Runner.RunSeconds(181f);
        EventManager.LoadNextMission();
        Runner.RunSeconds(5f);
        Assert.Equal(2, AdsStandIn.Calls.Count(c => c == "ShowInterstitial"));
    }

    /// <summary>
    /// Set by each RewardButtons call, which replaces any earlier wheel.
    /// </summary>
    static SpinTheWheelBase spinWheel;

    /// <summary>
    /// Both buttons are parented under go, so transform.Find can reach them by name.
    /// </summary>
    static GameObject RewardButtons(int amount) => GameScenes.Build("Rewards", go =>
    {
        spinWheel = GameScenes.Add<SpinTheWheelBase>(new GameObject("Wheel"));
        GameScenes.Build("FreeGold", b =>
        {
            GameScenes.Add<UIButton>(b);
            GameScenes.Add<FreeMoneyButton>(b, f => { f.Type = CurrencyType.HardCurrency; f.Amount = amount; });
        }, go.transform);
        GameScenes.Build("FreeSpin", b =>
        {
            GameScenes.Add<UIButton>(b);
            GameScenes.Add<VideoAdFreeSpinButton>(b, f => f.SpinTheWheelObject = spinWheel);
        }, go.transform);
    });

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ARewardedVideoPaysOnlyWhenWatchedToTheEnd(bool finished)
    {
        Menu(new IAPProduct[0]);
        var buttons = RewardButtons(25);
        int spins = spinWheel.SpinCount;
        AdsStandIn.Finish = finished;

        UIInput.Click(buttons.transform.Find("FreeGold").gameObject);
        // Calls OnAdsCompleted or OnAdsRejected on MyAdsManager by name, passing the numeric VIDEO
        // type as a string.
        MyAdsManager.Instance.gameObject.SendMessage(finished ? "OnAdsCompleted" : "OnAdsRejected", ((int)eMyAdsTypes.VIDEO).ToString());
        UIInput.Click(buttons.transform.Find("FreeSpin").gameObject);
        Runner.Step(2);

        // Both the gold and the free spin are paid only when the video was finished.
        Assert.Equal(finished ? 25 : 0, Account.Instance.HardCurrency);
        Assert.Equal(spins + (finished ? 1 : 0), spinWheel.SpinCount);
    }

    [Fact]
    public void AVideoAskedForBeforeOneLoadedPaysNothingAndLoadsOne()
    {
        Menu(new IAPProduct[0]);
        var spin = RewardButtons(0).transform.Find("FreeSpin").gameObject;
        int spins = spinWheel.SpinCount;
        AdsStandIn.Ready = false;
        ChiefMediationHandler.Instance.RequestRewardBasedVideo();
        // Cleared so that the assertion sees only what the click itself causes.
        AdsStandIn.Calls.Clear();

        UIInput.Click(spin);
        Runner.Step(2);
        Assert.Equal(spins, spinWheel.SpinCount);
        // With no video ready, the click gives no spin and only requests a video.
        Assert.Equal(new[] { "RequestRewardBasedVideo" }, AdsStandIn.Calls);

        AdsStandIn.Ready = true;
        // Once a video is ready and requested, the same click gives one spin.
        ChiefMediationHandler.Instance.RequestRewardBasedVideo();
        UIInput.Click(spin);
        Runner.Step(2);
        Assert.Equal(spins + 1, spinWheel.SpinCount);
    }

    /// <summary>
    /// The prompt and the rate button are plain objects, so their activeSelf shows what RateScreen
    /// did with them.
    /// </summary>
    static RateScreen Rate() => GameScenes.Build("Rate", go => GameScenes.Add<RateScreen>(go, r =>
    {
        r.Screen = new GameObject("Prompt");
        r.RateButton = new GameObject("RateButton");
    })).GetComponent<RateScreen>();

    [Fact]
    public void RateNowOpensTheStorePageAndStopsAsking()
    {
        vg_interstitial.GBundleId = "com.welbevel.tanks";
        Rate().Rate();
        // Set before the next RateScreen is built, so that screen starts with this flag.
        PlayerPrefs.SetInt("ShowRateButton", 1);
        var next = Rate();

        // The store link is built from GBundleId. On the next screen the rate button is hidden and
        // the prompt is shown.
        Assert.Contains("market://details?id=com.welbevel.tanks", Application.OpenedUrls);
        Assert.False(next.RateButton.activeSelf);
        Assert.True(next.Screen.activeSelf);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void NotNowShowsTheRateButtonAndThePromptFollowsTheAskCounter(int asks, bool prompt)
    {
        var first = Rate();
        first.NotNow();
        Assert.False(first.Screen.activeSelf);
        // Set before the next screen is built. An ask count of 2 shows the prompt and 3 does not,
        // and NotNow leaves the rate button visible either way.
        PlayerPrefs.SetInt("AskToRate", asks);
        var next = Rate();

        Assert.True(next.RateButton.activeSelf);
        Assert.Equal(prompt, next.Screen.activeSelf);
    }

    [Fact]
    public void FacebookAndMoreGamesButtonsOpenTheirPages()
    {
        var panel = new GameObject("MoreGamesPanel");
        // Starts inactive, so activeSelf shows that the More button opened it.
        panel.SetActive(false);
        GameScenes.Build("MoreGames", go => GameScenes.Add<MoreGamesManager>(go, m => m.MoreGamesPanel = panel));
        var facebook = GameScenes.Build("Facebook", go => { GameScenes.Add<UIButton>(go); GameScenes.Add<FacebookButton>(go); });
        var more = GameScenes.Build("More", go => { GameScenes.Add<Button>(go); GameScenes.Add<MoreGamesUIButton>(go); });

        UIInput.Click(facebook);
        UIInput.Click(more);

        // Only the Facebook page is opened as a URL. More games opens the panel instead.
        Assert.Equal(new[] { "https://www.facebook.com/WelbeVel/" }, Application.OpenedUrls);
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void HouseAdBannerAndInterstitialLoadFromTheFeed()
    {
        vg_interstitial.GBundleId = "com.welbevel.tanks";
        var banner = GameScenes.Build("Banner", go => GameScenes.Add<vg_banner>(go, b => b.instImage = GameScenes.Add<Image>(new GameObject("Img"))));
        var canvas = new GameObject("InstCanvas");
        GameScenes.Add<CanvasScaler>(canvas);
        var inst = GameScenes.Build("Interstitial", go => GameScenes.Add<vg_interstitialingame>(go, i =>
        {
            i.instcanvas = canvas;
            i.instImage = GameScenes.Add<Image>(new GameObject("InstImg", typeof(RectTransform)));
        })).GetComponent<vg_interstitialingame>();

        // Waits up to 5 seconds for the interstitial canvas to open and the banner image to arrive
        // from the feed.
        Assert.True(Runner.RunUntil(() => canvas.activeSelf && banner.GetComponent<vg_banner>().instImage.sprite != null, 5f));
        Assert.Equal(320, inst.instImage.sprite.texture.width);
        // Time stands still while the in-game interstitial is shown.
        Assert.Equal(0f, Time.timeScale);
        banner.GetComponent<vg_banner>().clicked();
        Assert.True(Runner.RunUntil(() => Application.OpenedUrls.Count == 1, 5f));

        Assert.Equal(GameScenes.HouseAds.Link, Application.OpenedUrls[0]);
        var asked = GameScenes.HouseAds.Requests.ToArray();
        // Both the banner and the interstitial ask the feed with load=0 and the bundle id, and the
        // banner click reports its spot and ad ids.
        Assert.Contains(asked, r => r.StartsWith("/loadbannerrec.php?load=0&bid=com.welbevel.tanks"));
        Assert.Contains(asked, r => r.StartsWith("/loadbanneringame.php?load=0&bid=com.welbevel.tanks"));
        Assert.Contains(asked, r => r.StartsWith("/loadbannerrec.php?clicked=1&spotid=7&adid=42"));
    }

    [Fact]
    public void AnalyticsEventsScreensAndTransactionsReachTheAnalytics()
    {
        Menu(new IAPProduct[0]);
        // Mission 4 and difficulty 2 show up in the victory event name.
        EventManager.SetMission(4);
        EventManager.SetDifficulty(2);
        var facilitator = GameScenes.Build("Analytics", go => GameScenes.Add<AnalyticsFacilitator>(go)).GetComponent<AnalyticsFacilitator>();
        var shop = GameScenes.Build("ShopButton", go => GameScenes.Add<UIButton>(go));
        shop.GetComponent<UIButton>().onClick.AddListener(() => facilitator.CreateScreen("Shop"));

        UIInput.Click(shop);
        facilitator.SendVictoryEvent();
        facilitator.OnPowerUpEvent(SpecialType.Airstrike);
        WelbeVel.Analytics.AnalyticsManager.Transaction("gold", 1.99m, "EUR");

        // Special-offer events are filtered out so that only the four events sent here are
        // compared, in order.
        Assert.Equal(new[] { "ScreenVisit Shop", "CustomEvent Victory at mission Name=Mission 4 At Difficulty: 2",
            "CustomEvent Powerups Name=Air raid", "Transaction gold 1.99 EUR" }, Analytics.Events.Where(e => !e.Contains("Special Offer")));
    }
}
