// What the game's scenes hold, as their scene files would: the objects, components and the serialized
// field values that the scripts read. Scenes not built here load as empty scenes.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Audio;
using WelbeVel.IAP;
using WelbeVel.LoadingScreen;
using WelbeVel.TimeTools;
using WelbeVel.UI;

public static class GameScenes
{
    public const string Menu = "GUI";

    public static void Register()
    {
        Runner.RegisterScene("Initialization", 0, BuildInitialization);
        Runner.RegisterScene(Menu, 1, BuildMenu);
        // The time code's hosts point at the local stand-in, so nothing reaches out.
        timeServer = timeServer ?? new TimeServer();
        ServerTimeChecker.HostName = "127.0.0.1";
        ServerTimeChecker.Port = timeServer.DaytimePort;
        ServerTimeChecker.ConnectivityUrl = WelbeVel.GamerServices.DailyReward.Service.DailyRewardService.ConnectivityUrl = timeServer.PageUrl;
        // So do the house ads' feed and the ad code's connectivity check.
        HouseAds = HouseAds ?? new HouseAdsServer();
        vg_interstitial.houseadslinkbanner = vg_interstitialingame.HouseAdsUrl = HouseAds.Url;
        ShowAdWhenLoaded.ConnectivityUrl = timeServer.PageUrl;
    }

    static TimeServer timeServer;
    public static HouseAdsServer HouseAds;

    /// <summary>
    /// Creates an inactive object, lets the caller add and set its components, then activates it,
    /// so that Awake sees the set values as it would after a scene load.
    /// </summary>
    public static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent);
        setup(go);
        go.SetActive(true);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static void BuildInitialization()
    {
        Build("Initialization", go =>
        {
            Slider slider = Add<Slider>(new GameObject("Slider"));
            Add<Initialization>(go, i =>
            {
                i.logoTime = 2f;
                i.slider = slider;
                i.StartGooglePlayGames = true;
            });
        });
    }

    /// <summary>
    /// A Database tank entry whose prefab (ShipObject with a PlayerShipData) sits at Resources path "Tanks/" + id.
    /// </summary>
    public static Database.Tank Tank(string id, bool shopItem = true)
    {
        GameObject prefab = Runner.NewPrefab(id);
        Add<ShipObject>(prefab, s => s.ShipData = ScriptableObject.CreateInstance<PlayerShipData>());
        Runner.RegisterResource("Tanks/" + id, prefab);
        return new Database.Tank { ID = id, Path = "Tanks/" + id, ShopItem = shopItem };
    }

    // The menu scene: the persistent managers on one root that LevelManager keeps across loads, the
    // loading screen under it, and the menu canvas with its message box.
    static void BuildMenu()
    {
        Runner.RegisterResource("WelbeVel/" + AudioManager.FileName, ScriptableObject.CreateInstance<AudioInfo>());
        Build("Managers", go =>
        {
            Add<LevelManager>(go);
            Add<Account>(go, a => a.ShopMenu = "Shop");
            Add<Database>(go, d => d.Tanks.Add(Tank("US_Sherman")));
            Add<LoadInScenes>(go);
            Add<AudioManager>(go, a => a.MasterMixer = new AudioMixer(Enum.GetNames(typeof(SoundType))));
            Add<WelbeVel.Quality.QualityManager>(go);
            Add<IAPManager>(go);
            Add<WelbeVel.IAP.UI.IAPMessage>(go);
            Add<ChiefMediationHandler>(go);
            Add<WelbeVel.Ads.VideoAdHandler>(go);
            Add<ServerTimeTool>(go);
            Add<ProtectedTime>(go);
            Build("LoadingScreen", BuildLoadingScreen, go.transform);
        });
        Build("Canvas", go =>
        {
            RectTransform box = Panel("MessageBox", go.transform, false);
            Add<MenuManager>(go, m =>
            {
                RectTransform shop = Panel("Shop", go.transform, false);
                Add<UISwitchMenu>(shop.gameObject, u => { u.UIButtons = new UIButton[0]; u.Menus = new RectTransform[0]; });
                m.Menus = new[] { Panel("Main", go.transform, true), shop };
                m.MessageBoxRect = box;
                m.MessageTitle = Add<Text>(Panel("Title", box, true).gameObject);
                m.MessageText = Add<Text>(Panel("Text", box, true).gameObject);
                m.OkayButton = Add<UIButton>(Panel("Okay", box, true).gameObject);
                m.YesButton = Add<UIButton>(Panel("Yes", box, true).gameObject);
                m.NoButton = Add<UIButton>(Panel("No", box, true).gameObject);
            });
        });
    }

    static RectTransform Panel(string name, Transform parent, bool active)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.SetActive(active);
        return (RectTransform)go.transform;
    }

    // The overlay shows a tip, a picture and the bar; ProgressBar fills the bar from the load.
    static void BuildLoadingScreen(GameObject go)
    {
        RectTransform overlay = Panel("Overlay", go.transform, false);
        Image bar = Add<Image>(Panel("Bar", overlay, true).gameObject);
        Add<LoadingScreenTips>(Panel("Tips", overlay, true).gameObject, t => t.text = Add<Text>(t.gameObject));
        GameObject picture = Panel("Picture", overlay, true).gameObject;
        Add<RawImage>(picture);
        Add<LoadingScreenImage>(picture, i => i.Screens = new Texture[] { new Texture() });
        Add<LoadingScreen>(go, l =>
        {
            l.OverLay = overlay.gameObject;
            l.BlackOverLay = Panel("BlackOverlay", go.transform, false).gameObject;
            l.loadingBar = bar;
        });
        Add<ProgressBar>(go, p => p.Bar = bar);
    }
}
