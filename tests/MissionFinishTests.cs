/*
 * Tests what a finished mission pays and shows, and how menu and end-screen buttons load scene
 * sets. The tests cover wins, losses, replays, skips, daily and special missions, rewarded videos,
 * and the in-mission HUD. Menu loads the persistent managers and fixes balance, tank multiplier,
 * mission 2 and difficulty 1. FinishScene then builds the finish canvas and registers mission 2's
 * rewards. A test fires a MissionEvents or EventManager call, then the animation-finished callback
 * that turns on the tally screens, and then checks Account balances, saved prefs and active
 * screens. Rewarded-video answers are simulated by sending the ad manager's callback message by
 * name.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.UI;
using Xunit;

public class MissionFinishTests : EngineTest
{
    /// <summary>
    /// Skipped is static, and the skip test sets it, so each test clears it before running.
    /// </summary>
    public MissionFinishTests() => MissionEvents.Skipped = false;

    // The menu's persistent managers with the player's balance, tank and the mission chosen.
    static void Menu(float multiplier = 1)
    {
        SceneManager.LoadScene(GameScenes.Menu);
        Runner.Step();
        Account.Instance.SoftCurrency = 1000;
        Account.Instance.HardCurrency = 0;
        // The multiplier is set on tank 0's data; at 1.5 it adds 150 on top of the 300 mission
        // reward in the win test.
        Database.Instance.GetTankData(0).RewardMultiplier = multiplier;
        EventManager.SetMission(2);
        // Mission 2 at difficulty 1 is what the "Completed2Difficulty1" pref key and the middle
        // reward registered in FinishScene refer to.
        EventManager.SetDifficulty(1);
    }

    static Text Label(string name, Transform parent = null)
    {
        var text = new GameObject(name).AddComponent<Text>();
        text.transform.SetParent(parent);
        return text;
    }

    static MissionFinishUI Screen(string name, MissionFinishUI.eFailType type)
    {
        var go = new GameObject(name);
        // The screen is built inactive so the tests can see the finish events turn it on.
        go.SetActive(false);
        var ui = go.AddComponent<MissionFinishUI>();
        ui.FailType = type;
        ui.Difficultys = new[] { new MissionFinishUI.DifficultyInfo(), new MissionFinishUI.DifficultyInfo(), new MissionFinishUI.DifficultyInfo() };
        ui.DifficultyText = Label("Difficulty", go.transform);
        ui.CurrentCurrency.CashText = Label("Cash", go.transform);
        ui.CurrentCurrency.GoldText = Label("Gold", go.transform);
        ui.RewardVideo = Label("Video", go.transform).gameObject.AddComponent<UIButton>();
        return ui;
    }

    // What the mission scene's finish canvas holds: the finish events, the win and fail tallies, the
    // end screens and the skip menu; then the Mission registers its rewards.
    MissionFinishEvents events;
    MissionFinishUI win, fail;
    MissionEndScreenHandler screens;
    GameObject skipMenu;

    void FinishScene(bool special = false)
    {
        Runner.Build(() =>
        {
            new GameObject("GameStats").AddComponent<GameStats>();
            win = Screen("Win", MissionFinishUI.eFailType.Complete);
            fail = Screen("Fail", MissionFinishUI.eFailType.Failed);
            events = new GameObject("FinishEvents").AddComponent<MissionFinishEvents>();
            events.enableAfterMissionCompleteAnimation = new[] { win.gameObject };
            events.enableAfterMissionFailAnimation = new[] { fail.gameObject };
            screens = new GameObject("EndScreens").AddComponent<MissionEndScreenHandler>();
            screens.WinScreen = new GameObject("WinScreen");
            screens.FailScreen = new GameObject("FailScreen");
            screens.WinScreen.SetActive(false);
            screens.FailScreen.SetActive(false);
            skipMenu = new GameObject("SkipPanel");
            // The skip button carries the "SkipMenu" tag under the panel; after a finish, the
            // panel is expected to be inactive.
            new GameObject("SkipButton") { tag = "SkipMenu" }.transform.SetParent(skipMenu.transform);
        });
        Runner.Step();
        // Special missions supply their own data through the SpecialMission built in their test,
        // so mission 2's reward is not registered for them.
        if (special)
            return;
        var none = new Mission.MissionReward();
        // Only the middle reward, 300 cash and 10 gold, is non-empty; it is the one the
        // difficulty-1 tests are paid.
        MissionEvents.RegisterMissionData(new Mission.MissionData("", "", 2, none, new Mission.MissionReward(300, 10), none));
    }

    [Fact]
    public void WinCreditsRewardBonusKillsAndPickupsOnceThenShowsTheWinScreen()
    {
        Menu(1.5f);
        FinishScene();
        EventManager.Pickup(PickupType.Cash, 200);
        EventManager.Pickup(PickupType.Gold, 5);
        GameStats.Instance.UnitsDestroyed = 40;

        MissionEvents.MissionComplete();
        events.MissionCompleteAnimationFinished();
        // Eight seconds let the delayed tally finish before balances are checked.
        Runner.RunSeconds(8);

        // 1000 start + 200 cash pickup + 300 reward + 150 from the 1.5 multiplier (300 × 0.5) + 40
        // for the 40 units destroyed = 1690. Gold is the 5 picked up + 10 reward + a further 5.
        Assert.Equal(1000 + 200 + 300 + 150 + 40, Account.Instance.SoftCurrency);
        Assert.Equal(5 + 10 + 5, Account.Instance.HardCurrency);
        // The same 1690 is written to the saved prefs, not only kept in memory.
        Assert.Equal(1690, SecurePlayerPrefs.GetInt("SoftCurrency", 0));
        Assert.True(win.gameObject.activeSelf && screens.WinScreen.activeSelf);
        // The win screen leaves the game paused at time scale 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Completed2Difficulty1", 0));
    }

    /// <summary>
    /// Replay pays half the cash (150) and no gold. A replay that is skipped pays nothing. A
    /// first-time skip pays the full 300/10. A daily mission doubles the cash to 600 and keeps 10
    /// gold.
    /// </summary>
    [Theory]
    [InlineData(true, false, false, 150, 0)]
    [InlineData(true, true, false, 0, 0)]
    [InlineData(false, true, false, 300, 10)]
    [InlineData(false, false, true, 600, 10)]
    public void ReplaySkipAndDailyChangeTheReward(bool replay, bool skip, bool daily, int soft, int hard)
    {
        Menu();
        if (replay)
            PlayerPrefs.SetInt("Completed2Difficulty1", 1);
        LoadInScenes.Instance.isDailyMission = daily;
        FinishScene();
        var skipper = new GameObject("Skip").AddComponent<MissionSkipper>();

        if (skip)
            skipper.SkipMission();
        else
            MissionEvents.MissionComplete();
        events.MissionCompleteAnimationFinished();

        Assert.Equal((1000 + soft, hard), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        Assert.False(skipMenu.activeSelf);
    }

    [Fact]
    public void LossCreditsKillsLessRepairOnceAndItsVideoPaysTwoGold()
    {
        Menu();
        FinishScene();
        EventManager.Pickup(PickupType.Cash, 200);
        GameStats.Instance.UnitsDestroyed = 40;

        MissionEvents.MissionFail();
        events.MissionFailAnimationFinished();
        // 1240 is 1000 + the 200 picked up + 40 for the kills; a loss adds no mission reward.
        Assert.Equal((1240, 0), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        Assert.True(fail.gameObject.activeSelf && screens.FailScreen.activeSelf);

        UIInput.Click(fail.RewardVideo.gameObject);
        // A finished video is simulated by sending OnAdsCompleted with the VIDEO type's number as
        // text; on the fail screen it adds 2 gold.
        MyAdsManager.Instance.gameObject.SendMessage("OnAdsCompleted", ((int)eMyAdsTypes.VIDEO).ToString());
        Assert.Equal((1240, 2), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
    }

    [Theory]
    [InlineData("OnAdsCompleted", 1600, 20)]
    [InlineData("OnAdsRejected", 1300, 10)]
    public void DoubleRewardVideoPaysOnlyWhenTheVideoEndsFinished(string answer, int soft, int hard)
    {
        Menu();
        FinishScene();
        MissionEvents.MissionComplete();
        events.MissionCompleteAnimationFinished();

        UIInput.Click(win.RewardVideo.gameObject);
        MyAdsManager.Instance.gameObject.SendMessage(answer, ((int)eMyAdsTypes.VIDEO).ToString());

        Assert.Equal((soft, hard), (Account.Instance.SoftCurrency, Account.Instance.HardCurrency));
        // The video button stays usable only after a rejection, so a finished video can't be
        // claimed twice.
        Assert.Equal(answer == "OnAdsRejected", win.RewardVideo.Interactable);
    }

    // Scene loads: counts each build of the mission scenes, and runs until the loading overlay closes.
    readonly Dictionary<string, int> builds = new Dictionary<string, int>();

    void CountBuilds(params string[] scenes)
    {
        foreach (string scene in scenes)
            Runner.RegisterScene(scene, -1, () => builds[scene] = builds.GetValueOrDefault(scene) + 1);
    }

    /// <summary>
    /// This waits up to 10 for all named scenes to be loaded and the loading overlay to be hidden.
    /// </summary>
    static void Loaded(params string[] scenes) =>
        Assert.True(Runner.RunUntil(() => System.Array.TrueForAll(scenes, s => SceneManager.GetSceneByName(s).isLoaded) && !WelbeVel.LoadingScreen.LoadingScreen.Instance.OverLay.activeSelf, 10f));

    [Theory]
    [InlineData("Next", "Mission3", 1)]
    [InlineData("Restart", "Mission2", 2)]
    [InlineData("Menu", "GUI", 1)]
    [InlineData("Abort", "GUI", 1)]
    public void PauseMenuButtonsRaiseTheirEventAndLoadTheirScenes(string button, string scene, int mission2Builds)
    {
        CountBuilds("Mission2", "Mission3");
        Menu();
        LoadInScenes.Instance.StartScenes();
        Loaded("CampaignBulge", "Essentials", "Mission2");
        GameObject go = null;
        int aborted = 0;
        Runner.Build(() =>
        {
            go = new GameObject(button);
            go.AddComponent<UIButton>();
            if (button == "Abort")
                go.GetComponent<UIButton>().onClick.AddListener(go.AddComponent<AbortMission>().OnAbortButton);
            else
                go.AddComponent<GamePlayButtonUI>().Type = button == "Next" ? GamePlayButtonUI.ButtonType.NextMission
                    : button == "Restart" ? GamePlayButtonUI.ButtonType.RestartMission : GamePlayButtonUI.ButtonType.LoadMenu;
            // This counts OnAbort, which only the Abort button is expected to raise.
            go.AddComponent<MissionEndStatusEvent>().OnAbort.AddListener(() => aborted++);
        });

        UIInput.Click(go);
        Loaded(scene);

        Assert.Equal(mission2Builds, builds["Mission2"]);
        Assert.Equal(scene == "Mission2", SceneManager.GetSceneByName("Mission2").isLoaded);
        Assert.Equal(button == "Abort" ? 1 : 0, aborted);
    }

    [Fact]
    public void NextAfterTheWinTallyLoadsTheNextMissionUnpaused()
    {
        Menu();
        LoadInScenes.Instance.StartScenes();
        Loaded("Mission2");
        FinishScene();
        MissionEvents.MissionComplete();
        events.MissionCompleteAnimationFinished();
        Assert.Equal(0f, Time.timeScale);

        EventManager.LoadNextMission();
        Loaded("Mission3");
        // The win left time scale at 0, so loading the next mission must set it back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(0, "CampaignBulge", "SpecialMission2")]
    [InlineData(5, "CampaignBaltics", "Mission5")]
    [InlineData(12, "CampaignElAlamein", "Mission12")]
    public void SpecialAndDailyMissionsLoadTheirSceneSets(int daily, string campaign, string mission)
    {
        Menu();
        if (daily == 0)
        {
            EventManager.SetSpecialMission(2);
            LoadInScenes.Instance.StartScenesSpecial();
        }
        else
            LoadInScenes.Instance.LoadDailyMission(daily);

        Loaded(campaign, "Essentials", "VictoryAnimation", "DefeatAnimation", mission);
        Assert.Equal(daily != 0, LoadInScenes.Instance.isDailyMission);
        // Both special and daily loads turn on ShowAdvertisement.
        Assert.True(LoadInScenes.Instance.ShowAdvertisement);
    }

    [Fact]
    public void RestartingADailyMissionPlayedAfterASpecialMissionReloadsTheDailyMissionsOwnScenes()
    {
        Menu();
        EventManager.SetSpecialMission(2);
        LoadInScenes.Instance.StartScenesSpecial();
        Loaded("SpecialMission2");
        EventManager.LoadMenu();
        Loaded("GUI");
        LoadInScenes.Instance.LoadDailyMission(3);
        Loaded("CampaignBaltics", "Mission3");

        // Restarting after the earlier special mission must reload the daily mission's Baltics
        // scenes, not Bulge or SpecialMission2.
        EventManager.RestartMission();

        Loaded("CampaignBaltics", "Essentials", "Mission3");
        Assert.False(SceneManager.GetSceneByName("SpecialMission2").isLoaded);
        Assert.False(SceneManager.GetSceneByName("CampaignBulge").isLoaded);
    }

    /// A mission object with its data asset and one objective: destroy the given number of easy targets.
    static MissionDestructibles DestroyObjective(MonoBehaviour mission, ScriptableObject data, int required)
    {
        var group = new GameObject("Targets");
        // The targets sit only under "Easy", matching the difficulty-0 reward read in the special
        // mission test.
        foreach (var name in new[] { "Easy", "Normal", "Hard" })
            new GameObject(name).transform.SetParent(group.transform);
        for (int i = 0; i < required; i++)
            new GameObject("Target" + i).AddComponent<Health>().transform.SetParent(group.transform.Find("Easy"));
        var targets = group.AddComponent<MissionDestructibles>();
        var condition = new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, Destructibles = new[] { targets }, RequiredTargets = (uint)required };
        // Data and Objectives are non-public instance fields, so they are set through reflection
        // on the mission's runtime type.
        mission.GetType().GetField("Data", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mission, data);
        mission.GetType().GetField("Objectives", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mission,
            new List<MissionObjective> { new MissionObjective { ObjectiveConditionData = new List<ObjectiveConditionData> { condition } } });
        return targets;
    }

    [Fact]
    public void ASpecialMissionsFirstClearPaysInFullAndItsReplayAsAReplay()
    {
        Menu();
        EventManager.SetSpecialMission(2);
        EventManager.SetDifficulty(0);
        var paid = new List<(int, int)>();
        // The same special mission runs twice in one session; each run's pay is the change in
        // balances across that run.
        for (int run = 0; run < 2; run++)
        {
            (int soft, int hard) = (Account.Instance.SoftCurrency, Account.Instance.HardCurrency);
            LoadInScenes.Instance.StartScenesSpecial();
            Loaded("SpecialMission2");
            // special: true skips registering mission 2's data, so the SpecialMission's own easy
            // reward of 700/7 is what gets paid.
            FinishScene(special: true);
            MissionDestructibles targets = null;
            Runner.Build(() =>
            {
                var data = ScriptableObject.CreateInstance<SpecialMissionDataObject>();
                (data.EasyMoneyReward, data.EasyGoldReward) = (700, 7);
                targets = DestroyObjective(new GameObject("SpecialMission").AddComponent<SpecialMission>(), data, 1);
            });
            Runner.Step();
            // Destroying the single required target completes the objective without a direct
            // MissionComplete call.
            EventManager.EnemyKilled(targets.DestructibleItems[0]);
            Runner.Step();
            events.MissionCompleteAnimationFinished();
            Runner.RunSeconds(8);
            paid.Add((Account.Instance.SoftCurrency - soft, Account.Instance.HardCurrency - hard));
            EventManager.LoadMenu();
            Loaded("GUI");
        }

        // The first clear pays 700 and 7 in full; the replay pays half the cash, 350, and no gold.
        Assert.Equal(new[] { (700, 7), (350, 0) }, paid);
    }

    static Image Bar(string name, Transform parent) => Label(name, parent).gameObject.AddComponent<Image>();

    [Fact]
    public void HudFollowsObjectiveTimerStatusBossAndRadar()
    {
        Menu();
        MissionObjectiveUI objectives = null;
        MissionTimeSliderUI timer = null;
        Status status = null;
        BossSliderUI boss = null;
        GameRadar radar = null;
        MissionDestructibles targets = null;
        Transform enemy = null, player = null;
        Runner.Build(() =>
        {
            targets = DestroyObjective(new GameObject("Mission").AddComponent<Mission>(), ScriptableObject.CreateInstance<MissionDataObject>(), 2);
            targets.Description = "Tanks";

            var hud = new GameObject("Hud").transform;
            var line = Runner.NewPrefab("Line");
            line.AddComponent<Text>();
            objectives = new GameObject("Objectives").AddComponent<MissionObjectiveUI>();
            (objectives.ObjectiveText, objectives.ObjectiveTextPrefab) = (Label("Count", hud), line);
            timer = Bar("Timer", hud).gameObject.AddComponent<MissionTimeSliderUI>();
            (timer.TimeSlider, timer.ObjectiveDescriptionText) = (Bar("Fill", hud), Label("Description", hud));
            status = new GameObject("Status").AddComponent<Status>();
            (status.HealthBar, status.speedBar) = (Bar("Health", hud), Bar("Speed", hud));
            boss = new GameObject("Boss").AddComponent<BossSliderUI>();
            (boss.BossName, boss.BossSlider, boss.HideObject) = (Label("BossName", hud), Bar("BossFill", hud), new GameObject("BossBar"));
            radar = new GameObject("Radar", typeof(RectTransform)).AddComponent<GameRadar>();
            radar.thisRadar = (RectTransform)radar.transform;
            radar.thisRadar.sizeDelta = new Vector2(300, 300);
            radar.TargetSprite = Bar("Target", radar.transform);
            radar.EnemyPrefab = Bar("EnemyBlip", radar.transform);
            radar.EnemyPrefab.gameObject.SetActive(false);

            player = new GameObject("Player").transform;
            var tank = new GameObject("Tiger");
            tank.SetActive(false);
            tank.transform.position = new Vector3(30, 0, 40);
            // Health 40 shows as 0.4 on the boss slider below.
            tank.AddComponent<Health>().SetHealth(40);
            var data = ScriptableObject.CreateInstance<EnemyShipData>();
            data.UIFriendlyName = "Tiger";
            // Data is set through reflection on the CharacterShip property.
            typeof(CharacterShip).GetProperty("Data").SetValue(tank.AddComponent<Enemy>(), data);
            tank.GetComponent<Enemy>().IsBoss = true;
            enemy = tank.transform;
        });
        Runner.Step();
        Assert.Equal("Tanks <color=orange>0/2</color>", objectives.transform.GetChild(0).GetComponent<Text>().text);

        EventManager.EnemyKilled(targets.DestructibleItems[0]);
        // The limit is 60 with 45 left, so after two steps the fill is just under 45/60 = 0.75 and
        // the text reads 44s.
        EventManager.SetObjectiveTimeLimit(60, 45, "Hold");
        EventManager.PlayerHealthChanged(0.5f);
        EventManager.PlayerSpeedChanged(0.3f);
        EventManager.RegisterPlayer(player);
        EventManager.RegisterEnemy(enemy);
        Runner.Step(2);

        Assert.Equal("Tanks <color=orange>1/2</color>", objectives.transform.GetChild(0).GetComponent<Text>().text);
        Assert.InRange(timer.TimeSlider.fillAmount, 0.74f, 0.75f);
        Assert.Equal("Hold - 44s", timer.ObjectiveDescriptionText.text);
        Assert.Equal((0.5f, 0.3f), (status.HealthBar.fillAmount, status.speedBar.fillAmount));
        Assert.Equal((0.4f, "Enemy Boss: Tiger"), (boss.BossSlider.fillAmount, boss.BossName.text));
        Assert.True(boss.HideObject.activeSelf);
        // The enemy at world x 30, z 40, with the player at the origin, shows on the radar at
        // local (30, 40, 0).
        Assert.True(Vector3.Distance(new Vector3(30, 40, 0), radar.transform.Find("EnemyBlip(Clone)").localPosition) < 0.01f);

        enemy.GetComponent<Health>().SetHealth(0);
        EventManager.EnemyKilled(enemy);
        Runner.Step(2);
        Assert.False(boss.HideObject.activeSelf);
        // The comparison uses Unity's == operator, so an image that has been destroyed also counts
        // as null.
        Assert.True(radar.transform.Find("EnemyBlip(Clone)").GetComponent<Image>() == null);
    }
}
