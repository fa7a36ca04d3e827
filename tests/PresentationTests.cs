/*
 * Covers audio, quality settings, localisation, menu stacking, message boxes, help and tutorial
 * overlays, fades, dragging, in-mission tutorials and the loading screen. Most tests open the menu
 * scene and then add what they need with GameScenes.Build, often under the Canvas, so objects are
 * made and wired in one step. Settings tests change a value, hide the panel and call Restart to
 * show the value comes back from the saves. Timed tests advance the runner by seconds and check
 * the state on each side of an expected change.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Audio;
using WelbeVel.Audio.UI;
using WelbeVel.InfoScreens.Impl;
using WelbeVel.LoadingScreen;
using WelbeVel.Quality.UI;
using WelbeVel.UI;
using Xunit;

public class PresentationTests : EngineTest
{
    /// <summary>
    /// The Canvas is looked up on every use, so after Restart it resolves to the new menu's Canvas.
    /// </summary>
    static Transform Canvas => GameObject.Find("Canvas").transform;

    /// <summary>
    /// Pass active false to make a panel start hidden, as pages and overlays do here.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static UIButton Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick = null)
    {
        UIButton b = Panel(name, parent).AddComponent<UIButton>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    [Fact]
    public void SoundPlaysByIdOnItsChannelAndSliderVolumesAreSavedAndLoaded()
    {
        OpenMenu();
        // The clip is put into the loaded audio asset so the id Click resolves on the UI channel.
        AudioInfo info = (AudioInfo)Resources.Load("WelbeVel/" + AudioManager.FileName);
        info.soundTypeList[(int)SoundType.UI].AudioSettings = new[] { new SoundIdSettings { id = "Click", AudioClip = new AudioClip { length = 1f } } };
        AudioManager.Instance.PlayOneShot("Click", SoundType.UI);
        AudioSource ui = AudioManager.Instance.GetAudioSources(SoundType.UI);
        Assert.True(ui.isPlaying);
        // The UI channel's source must route to the mixer group named UI.
        Assert.Equal("UI", ui.outputAudioMixerGroup.name);

        Slider music = null;
        GameObject panel = GameScenes.Build("AudioSettings", go =>
        {
            music = new GameObject("Music").AddComponent<Slider>();
            GameScenes.Add<AudioSettingsUI>(go, a => a.AudioSliders = new[] { new AudioSettingsUI.AudioSlider { SoundType = SoundType.Music, Slider = music } });
        });
        // The slider starts at 1 and is set to 0.5. After the panel hides and the game restarts,
        // the volume must read 0.5, the Music mixer parameter -5 dB, and the saved key must exist.
        Assert.Equal(1f, music.value);
        music.value = 0.5f;
        panel.SetActive(false);
        Restart();

        Assert.Equal(0.5f, AudioManager.Instance.GetVolume(SoundType.Music));
        Assert.True(AudioManager.Instance.MasterMixer.GetFloat("Music", out float db));
        Assert.Equal(-5f, db, 3);
        Assert.True(PlayerPrefs.HasKey("MasterVolumes"));
    }

    [Fact]
    public void PlaylistStartsWhenLoadingIsDoneMovesOnAndFadesOnAFailedMission()
    {
        AudioClip intro = new AudioClip { length = 1f }, loop = new AudioClip { length = 5f };
        AudioSource source = null;
        // Essentials is registered with a music object whose playlist is a 1-second intro followed
        // by a 5-second looping clip.
        Runner.RegisterScene("Essentials", 40, () => GameScenes.Build("Music", go =>
        {
            source = go.AddComponent<AudioSource>();
            GameScenes.Add<AudioSequencePlayer>(go, p => p.PlayList = new() { new AudioData { Clip = intro }, new AudioData { Clip = loop, Loop = true } });
        }));
        OpenMenu();
        bool done = false;
        Action onDone = () => done = true;
        LoadInScenes.OnDoneHandler += onDone;
        try
        {
            LoadInScenes.Instance.StartScenes();
            Assert.True(Runner.RunUntil(() => done, 5f));
            // The intro plays once loading is done. 1.1 s later, past its 1-second length, the
            // looping clip has taken over.
            Assert.Same(intro, source.clip);
            Assert.True(source.isPlaying);

            Runner.RunSeconds(1.1f);
            Assert.Same(loop, source.clip);
            Assert.True(source.loop && source.isPlaying);

            // A failed mission must fade the music to silence within 0.6 s.
            MissionEvents.MissionFail();
            Runner.RunSeconds(0.6f);
            Assert.Equal(0f, source.volume, 3);
        }
        finally
        {
            LoadInScenes.OnDoneHandler -= onDone;
        }
    }

    [Fact]
    public void QualitySlidersSetTheSettingsAndAreAppliedAgainOnLoad()
    {
        OpenMenu();
        Slider aa = null, texture = null;
        GameObject panel = GameScenes.Build("Quality", go =>
        {
            aa = GameScenes.Add<Slider>(new GameObject("AntiAliasing"), s => s.maxValue = 3);
            texture = GameScenes.Add<Slider>(new GameObject("Texture"), s => s.maxValue = 3);
            GameScenes.Add<QualitySettingsUI>(go, q => { q.AntiAliasingSilder = aa; q.TextureQuality = texture; });
        });
        // Slider step 3 must give 8x antialiasing, and texture step 1 a texture limit of 2. After
        // the panel hides, the QualityData XML holds the step 3.
        aa.value = 3;
        texture.value = 1;
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        panel.SetActive(false);
        Assert.Contains("<AntiAliasing>3</AntiAliasing>", PlayerPrefs.GetString("QualityData"));

        // Both settings are zeroed before the restart, so the checks pass only if loading applies
        // the saved values again.
        QualitySettings.antiAliasing = QualitySettings.masterTextureLimit = 0;
        Restart();
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.Equal(2, QualitySettings.masterTextureLimit);
    }

    [Fact]
    public void TextIsLocalisedWithItsReplacementAndScriptTextFallsBackToTheTerm()
    {
        // The title term gets no translation, and the test expects it to show as its own term.
        LocalizationManager.AddTranslation("Menu/Level", "Level {N}");
        LocalizationManager.AddTranslation("Menu/Level", "Stufe {N}", "German");
        LocalizationManager.AddTranslation("Messages/Not Enough Cash Message", "Not enough cash");
        OpenMenu();
        Text level = null;
        GameScenes.Build("Level", go =>
        {
            level = go.AddComponent<Text>();
            var replace = GameScenes.Add<ReplaceTextAfterLocalisation>(go, r => { r.ReplaceText = "{N}"; r.ReplaceWith = "3"; });
            // Localize raises its event after each localisation, and the replacer swaps {N} for 3.
            // Both languages therefore end with 3, including after the switch to German.
            GameScenes.Add<Localize>(go, l => { l.Term = "Menu/Level"; l.LocalizeEvent.AddListener(replace.OnTextLocalised); });
        }, Canvas);
        Runner.Step();
        Assert.Equal("Level 3", level.text);
        LocalizationManager.CurrentLanguage = "German";
        Runner.Step();
        Assert.Equal("Stufe 3", level.text);

        LocalizationManager.CurrentLanguage = "English";
        // The refused purchase opens the message box with the English text for its message term.
        Account.Instance.PurchaseItem(50, CurrencyType.SoftCurrency);
        Assert.Equal("Not enough cash", MenuManager.Instance.MessageText.text);
        Assert.Equal("Messages/Insufficient Funds Title", MenuManager.Instance.MessageTitle.text);
    }

    [Fact]
    public void InfoButtonTogglesTheHelpOverlayAndItPagesWithinItsScreens()
    {
        OpenMenu();
        InfoOverlayMultipleScreens help = null;
        InfoScreen[] pages = null;
        InfoScreen overlay = null;
        GameScenes.Build("Info", go =>
        {
            go.AddComponent<InfoScreenManager>();
            overlay = Panel("Overlay", go.transform, false).AddComponent<InfoScreen>();
            pages = new[] { Panel("Page1", go.transform, false).AddComponent<InfoScreen>(), Panel("Page2", go.transform, false).AddComponent<InfoScreen>() };
            help = GameScenes.Add<InfoOverlayMultipleScreens>(Panel("Help", go.transform), o => { o.OverlayScreen = overlay; o.Screens = pages; });
        }, Canvas);
        // The info button toggles the manager, and Next pages the help overlay.
        UIButton info = Button("InfoButton", Canvas, InfoScreenManager.Instance.Toggle);
        UIButton next = Button("Next", Canvas, help.Next);
        Runner.RunSeconds(0.6f);

        UIInput.Click(info.gameObject);
        Assert.True(overlay.gameObject.activeSelf && pages[0].gameObject.activeSelf);
        // The first Next moves to the second page, and the second Next must stay there with the
        // first page hidden.
        UIInput.Click(next.gameObject);
        UIInput.Click(next.gameObject);
        Assert.False(pages[0].gameObject.activeSelf);
        Assert.True(pages[1].gameObject.activeSelf);

        // A second info click hides both the overlay and the current page and clears IsShowing.
        UIInput.Click(info.gameObject);
        Assert.False(overlay.gameObject.activeSelf || pages[1].gameObject.activeSelf);
        Assert.False(InfoScreenManager.Instance.IsShowing);
    }

    // The garage menu with a two-page tutorial, and the help button that pages it.
    static (GameObject[] pages, UIButton help) GarageWithTutorial()
    {
        // The garage starts hidden and is appended to the manager's menus so OpenMenu can find it
        // by name.
        GameObject garage = Panel("Garage", Canvas, false);
        GameObject[] pages = { Panel("Page1", garage.transform, false), Panel("Page2", garage.transform, false) };
        GameScenes.Add<TutorialUI>(garage, t =>
        {
            t.UIButtons = t.CancelButtons = new UIButton[0];
            t.Menus = pages.Select(p => (RectTransform)p.transform).ToArray();
        });
        MenuManager.Instance.Menus = MenuManager.Instance.Menus.Append((RectTransform)garage.transform).ToArray();
        UIButton help = GameScenes.Build("Help", go => { go.AddComponent<UIButton>(); go.AddComponent<ShowTutorialButton>(); }, Canvas).GetComponent<UIButton>();
        return (pages, help);
    }

    [Fact]
    public void MenuTutorialShowsOnTheFirstOpenOnlyAndTheHelpButtonPagesAndReopensIt()
    {
        OpenMenu();
        var (pages, help) = GarageWithTutorial();
        // On the first open, page 1 shows. The help button then moves to page 2, and a second
        // click closes it.
        MenuManager.Instance.OpenMenu("Garage");
        Assert.True(pages[0].activeSelf);
        UIInput.Click(help.gameObject);
        Assert.True(pages[1].activeSelf && !pages[0].activeSelf);
        UIInput.Click(help.gameObject);
        Assert.False(pages[1].activeSelf);
        Restart();

        (pages, help) = GarageWithTutorial();
        // After the restart, opening the garage shows no page, so the tutorial ran only on the
        // first open; help still opens page 1.
        MenuManager.Instance.OpenMenu("Garage");
        Assert.False(pages[0].activeSelf || pages[1].activeSelf);
        UIInput.Click(help.gameObject);
        Assert.True(pages[0].activeSelf);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    [InlineData(false, false)]
    public void AMenuOpenedOverAnotherGivesItBackWhenClosedIfKeptOrRemembered(bool keepOpen, bool remember)
    {
        OpenMenu();
        MenuManager.Instance.OpenMenu("Main");
        // Kept open leaves Main visible throughout. Remembered hides Main but restores it when
        // Shop closes. Neither leaves Main hidden.
        MenuManager.Instance.OpenMenu("Shop", keepOpen, remember);
        Assert.True(Canvas.Find("Shop").gameObject.activeSelf);
        Assert.Equal(keepOpen, Canvas.Find("Main").gameObject.activeSelf);

        MenuManager.Instance.CloseMenu("Shop");
        Assert.False(Canvas.Find("Shop").gameObject.activeSelf);
        Assert.Equal(keepOpen || remember, Canvas.Find("Main").gameObject.activeSelf);
    }

    [Fact]
    public void MessageBoxNoAnswerReachesTheCallerOnce()
    {
        OpenMenu();
        string answers = "";
        // Only the No callback may run, and only once; the Yes click lands after the box has
        // closed.
        MenuManager.Instance.MessageBox("Quit?", "Quit", MessageType.YesNo, () => answers += "yes", () => answers += "no");
        UIInput.Click(Canvas.Find("MessageBox/No").gameObject);
        Assert.False(Canvas.Find("MessageBox").gameObject.activeSelf);
        UIInput.Click(Canvas.Find("MessageBox/Yes").gameObject);
        Assert.Equal("no", answers);
    }

    // The HUD parts that the in-mission tutorials hide and show by name.
    static Transform Hud()
    {
        // The names and nesting match the paths the tutorial tests look up, such as
        // NewControls/Power-Ups/Repair.
        GameObject hud = GameScenes.Build("HUD", go =>
        {
            go.AddComponent<GUIInputController>();
            foreach (string part in new[] { "Radar", "MissionObjectives", "Status", "NewControls" })
                Panel(part, go.transform);
            Transform controls = go.transform.Find("NewControls");
            foreach (string part in new[] { "Fire", "Power-Ups", "Pauze", "Targetting" })
                Panel(part, controls);
            Panel("Repair", controls.Find("Power-Ups"));
            Panel("MissionTimeBG", controls.Find("Targetting"));
        });
        return hud.transform;
    }

    // The player's tank as far as the tutorials read it: its rigidbody and health, not driven.
    static GameObject PlayerTank()
    {
        GameObject player = GameScenes.Build("Player", go =>
        {
            go.tag = "Player";
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<Player>();
            go.AddComponent<Health>();
        });
        // The Player component is switched off after the build, so only its body and health are in
        // play.
        player.GetComponent<Player>().enabled = false;
        return player;
    }

    [Fact]
    public void FadingImageFadesInWaitsItsEndDelayThenFadesOutAndHides()
    {
        Image image = null;
        GameObject popup = GameScenes.Build("Popup", go =>
        {
            image = Panel("Image", go.transform).AddComponent<Image>();
            image.color = Color.clear;
            GameScenes.Add<WelbeVel.Effects.FadeInFadeOutImage>(go, f => (f.Graphics, f.EndColor) = (new Graphic[] { image }, Color.clear));
        });

        // The image reaches full alpha within 1.1 s and stays there through the next 4.8 s. Within
        // 1.3 s more, the popup is hidden.
        Runner.RunSeconds(1.1f);
        Assert.Equal(1f, image.color.a, 3);
        Runner.RunSeconds(4.8f);
        Assert.True(popup.activeSelf);
        Assert.Equal(1f, image.color.a, 3);
        Runner.RunSeconds(1.3f);
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void DraggedItemMadeUninteractableStopsFollowingOnRelease()
    {
        UIDraggable item = null;
        GameScenes.Build("Board", go =>
        {
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            item = Panel("Item", go.transform).AddComponent<UIDraggable>();
        });
        // The pointer goes down over the item, and the item is made uninteractable before release.
        // A position set by hand afterwards must hold for two steps, so nothing keeps pulling it
        // along.
        Vector2 pointer = Camera.main.WorldToScreenPoint(item.transform.position);
        UIInput.Down(item.gameObject, pointer);
        Runner.Step();
        item.Interactable = false;
        UIInput.Up(item.gameObject, pointer);
        Runner.Step();

        item.transform.position = new Vector3(5, 5, 0);
        Runner.Step(2);
        Assert.Equal(new Vector3(5, 5, 0), item.transform.position);
    }

    static GameObject[] Pages(Transform parent, int count) => Enumerable.Range(0, count).Select(i => Panel("Page" + i, parent)).ToArray();

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void ShootingTutorialStepsOnFireTargetKillSpecialsAndRepairThenCompletesTheMission(int flamethrowers)
    {
        OpenMenu();
        // Rows with no flamethrowers and with two. Repair is zeroed so the tutorial's grant of one
        // repair shows.
        Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = flamethrowers;
        Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = 0;
        Transform hud = Hud();
        GameScenes.Build("GameCamera", go => { go.tag = "GameCamera"; go.AddComponent<GameCamera>().enabled = false; });
        GameObject player = PlayerTank();
        GameObject[] pages = null;
        GameObject tutorial = GameScenes.Build("ShootingTutorial", go => { pages = Pages(go.transform, 6); GameScenes.Add<ShootingTutorial>(go, t => t.Pages = pages); });
        int completed = 0;
        MissionEvents.Event onComplete = () => completed++;
        MissionEvents.OnExternalCompleteMission += onComplete;
        try
        {
            // Registering the player starts the tutorial: Status and Power-Ups hide, and the
            // repair stock becomes 1.
            EventManager.RegisterPlayer(player.transform);
            Assert.False(hud.Find("Status").gameObject.activeSelf || hud.Find("NewControls/Power-Ups").gameObject.activeSelf);
            Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);

            // A fire, a target change and a kill bring page index 3 and show Power-Ups with Repair
            // still hidden.
            EventManager.FireInput();
            EventManager.TargetChanged(player.transform);
            EventManager.EnemyKilled(player.transform);
            Assert.True(pages[3].activeSelf);
            Assert.True(hud.Find("NewControls/Power-Ups").gameObject.activeSelf);
            Assert.False(hud.Find("NewControls/Power-Ups/Repair").gameObject.activeSelf);

            // Three airstrike uses reach page index 4 and reveal Repair. Using a repair reaches
            // the last page, and 4.1 s later the mission completes once and the tutorial hides.
            for (int i = 0; i < 3; i++)
                EventManager.SpecialUsed(SpecialType.Airstrike, 0);
            Assert.True(pages[4].activeSelf && hud.Find("NewControls/Power-Ups/Repair").gameObject.activeSelf);
            EventManager.SpecialUsed(SpecialType.Repair, 0);
            Assert.True(pages[5].activeSelf);
            Assert.Equal(0, completed);

            Runner.RunSeconds(4.1f);
            Assert.Equal(1, completed);
            Assert.False(tutorial.activeSelf);
        }
        finally
        {
            MissionEvents.OnExternalCompleteMission -= onComplete;
        }
    }

    [Theory]
    [InlineData(ControlType.Tilt)]
    [InlineData(ControlType.Touch)]
    public void SteeringTutorialShowsTheRadarAfterThreeSecondsOfSteeringAndEndsOnMissionComplete(ControlType controls)
    {
        OpenMenu();
        Account.Instance.RotateControls = controls;
        Transform hud = Hud();
        Rigidbody body = PlayerTank().GetComponent<Rigidbody>();
        GameObject[] pages = null;
        GameObject target = null;
        GameObject tutorial = GameScenes.Build("SteeringTutorial", go =>
        {
            pages = Pages(go.transform, 5);
            target = Panel("Target", go.transform);
            GameScenes.Add<SteeringTutorial>(go, t => { t.Pages = pages; t.Target = target; });
        });
        Runner.Step();
        Assert.False(hud.Find("Radar").gameObject.activeSelf || target.activeSelf);

        // One second at forward velocity 100 shows page index 2 for tilt controls or index 1 for
        // touch.
        body.velocity = new Vector3(0, 0, 100);
        Runner.RunSeconds(1f);
        Assert.True(pages[controls == ControlType.Tilt ? 2 : 1].activeSelf);
        // 200 steps of steering input at 0.5 must be enough to reveal the target, the radar and
        // page index 3.
        for (int i = 0; i < 200; i++)
        {
            EventManager.UpdateXAcceleration(0.5f);
            Runner.Step();
        }
        Assert.True(target.activeSelf && hud.Find("Radar").gameObject.activeSelf);
        Assert.True(pages[3].activeSelf);

        // Mission complete moves to the last page and hides the tutorial at once, with no further
        // steps run.
        MissionEvents.MissionComplete();
        Assert.True(pages[4].activeSelf);
        Assert.False(tutorial.activeSelf);
    }

    [Fact]
    public void LoadingScreenShowsATipAndAPictureAndFillsTheBarWhileLoading()
    {
        OpenMenu();
        LoadingScreen screen = LoadingScreen.Instance;
        Text tip = screen.OverLay.GetComponentInChildren<Text>(true);
        RawImage picture = screen.OverLay.GetComponentInChildren<RawImage>(true);
        Image bar = screen.GetComponent<ProgressBar>().Bar;

        // Loading Garage shows a tip starting with the tip term and the first picture. The bar
        // passes half within 2 s while the overlay is still up; the overlay goes within 3 s more,
        // and Garage becomes the active scene.
        screen.Load("Garage");
        Assert.True(screen.OverLay.activeSelf);
        Assert.StartsWith("Loading Screen Tips/Tip ", tip.text);
        Assert.Same(picture.GetComponent<LoadingScreenImage>().Screens[0], picture.texture);
        Assert.True(Runner.RunUntil(() => bar.fillAmount > 0.5f, 2f));
        Assert.True(screen.OverLay.activeSelf);

        Assert.True(Runner.RunUntil(() => !screen.OverLay.activeSelf, 3f));
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FakeLoadingShowsTheOverlayThenClosesIt()
    {
        OpenMenu();
        // A scene holding StartFakeLoading is registered and loaded additively. After one step the
        // overlay is up and the interstitial line is logged; the overlay must close within 5 s,
        // logging the black-overlay line.
        Runner.RegisterScene("FakeLoading", 41, () => GameScenes.Build("FakeLoading", go => go.AddComponent<StartFakeLoading>()));
        SceneManager.LoadScene("FakeLoading", LoadSceneMode.Additive);
        Runner.Step();
        GameObject overlay = LoadingScreen.Instance.OverLay;
        Assert.True(overlay.activeSelf);
        Assert.True(Logged("[interstitial] number 2!"));

        Assert.True(Runner.RunUntil(() => !overlay.activeSelf, 5f));
        Assert.True(Logged("Show black overlay!"));
    }
}
