/*
 * Exercises the account, database, scene-loading and level-progress singletons through the real
 * menu scene. Each test starts from the fresh engine that EngineTest builds. Most tests call
 * OpenMenu so the singletons exist, then change state through Account, EventManager or
 * LoadInScenes. Many then call Restart to show the change came back from the saves and not from
 * memory. Scene tests advance the runner by steps or seconds and poll with RunUntil, whose limits
 * bound how long a load may take.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using WelbeVel.LoadingScreen;
using WelbeVel.UI;
using Xunit;

public class CoreTests : EngineTest
{
    /// <summary>
    /// An unknown name gives an invalid scene, which reports not loaded, so a typo reads as an
    /// unloaded scene.
    /// </summary>
    static bool IsLoaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>
    /// If the path is missing, transform.Find gives null and reading .gameObject throws, so a bad
    /// lookup fails the test instead of returning null.
    /// </summary>
    static GameObject Child(string path) => GameObject.Find("Canvas").transform.Find(path).gameObject;

    [Fact]
    public void AccountSavesCurrenciesAndTankAndAPurchaseTakesThePrice()
    {
        OpenMenu();
        Account.Instance.SoftCurrency = 500;
        Account.Instance.HardCurrency = 40;
        Account.Instance.CurrentShipIndex = 2;

        // 500 soft minus the 200 price must leave 300 after the restart, and the hard balance and
        // ship index must come back as set.
        Assert.True(Account.Instance.PurchaseItem(200, CurrencyType.SoftCurrency));
        Restart();

        Assert.Equal(300, Account.Instance.SoftCurrency);
        Assert.Equal(40, Account.Instance.HardCurrency);
        Assert.Equal(2, Account.Instance.CurrentShipIndex);
    }

    [Theory]
    [InlineData(CurrencyType.SoftCurrency, "MessageBox/Okay", false)]
    [InlineData(CurrencyType.HardCurrency, "MessageBox/Yes", true)]
    public void PurchaseWithShortFundsIsRefusedWithAMessage(CurrencyType type, string answer, bool opensShop)
    {
        OpenMenu();
        Account.Instance.SoftCurrency = 10;
        Account.Instance.HardCurrency = 10;

        // A price of 50 against a balance of 10 is refused in either currency. The soft refusal
        // offers Okay and the hard one offers Yes, and only Yes opens the Shop.
        Assert.False(Account.Instance.PurchaseItem(50, type));
        Assert.True(Child("MessageBox").activeSelf);
        Assert.True(Child(answer).activeSelf);
        UIInput.Click(Child(answer));

        Assert.False(Child("MessageBox").activeSelf);
        Assert.Equal(opensShop, Child("Shop").activeSelf);
        // A refusal must leave both balances at 10, whichever answer was clicked.
        Assert.Equal(10, Account.Instance.SoftCurrency);
        Assert.Equal(10, Account.Instance.HardCurrency);
    }

    [Fact]
    public void ControlChoicesAreReadBackAfterARestart()
    {
        OpenMenu();
        Account.Instance.RotateControls = ControlType.Tilt;
        Account.Instance.MovementControls = ThrottleType.Paddels;
        Restart();

        Assert.Equal(ControlType.Tilt, Account.Instance.RotateControls);
        Assert.Equal(ThrottleType.Paddels, Account.Instance.MovementControls);
    }

    [Fact]
    public void AControlReadBeforeTheAccountWakesDoesNotBreakItsLoad()
    {
        // The repair stock is saved before the account exists, so the later check shows whether
        // its load still ran.
        SecurePlayerPrefs.SetInt("Repair", 2);
        Runner.Build(() =>
        {
            new GameObject("Account").AddComponent<Account>();
            // This read happens inside the build callback, before the new component has woken. It
            // must give the Touch default without stopping the load.
            Assert.Equal(ControlType.Touch, Account.Instance.RotateControls);
        });

        Assert.Equal(2, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
        Assert.DoesNotContain(Runner.Logs, line => line.Contains("Exception"));
    }

    [Fact]
    public void DatabaseLoadsATankPrefabOnceAndKeepsIt()
    {
        OpenMenu();
        Database.Tank tank = Database.Instance.GetTank("US_Sherman");
        GameObject first = tank.Prefab;
        // A different prefab registered at the same path after the first load must not replace the
        // object already held.
        Runner.RegisterResource(tank.Path, Runner.NewPrefab("Other"));

        Assert.Equal("US_Sherman", first.name);
        // Index 0 and the id lookup must return the same held object.
        Assert.Same(first, Database.Instance.GetTank(0).Prefab);
        Assert.NotNull(Database.Instance.GetTankData(0));
    }

    [Fact]
    public void DatabaseMissesLogAndGiveNull()
    {
        OpenMenu();
        // This gun's path has no registered resource, so its prefab lookup misses and logs.
        Database.Instance.Guns.Add(new Database.Gun { ID = "Cannon", Path = "Guns/Cannon" });

        Assert.Null(Database.Instance.GetTank("Nope"));
        Assert.True(Logged("Unable to find Ship: Nope"));
        Assert.Null(Database.Instance.GetGun("Cannon").Prefab);
        Assert.True(Logged("Unable to find asset: Guns/Cannon"));
    }

    [Fact]
    public void MissionScenesLoadBehindTheLoadingScreenThenNextMissionThenMenu()
    {
        OpenMenu();
        int done = 0;
        Action onDone = () => done++;
        LoadInScenes.OnDoneHandler += onDone;
        try
        {
            GameObject overlay = LoadingScreen.Instance.OverLay;
            // The overlay must be up after one step. done counts finished loads: 1 for the first
            // load, 2 for the next mission and 3 for the return to the menu.
            LoadInScenes.Instance.StartScenes();
            Runner.Step();
            Assert.True(overlay.activeSelf);
            Assert.True(Runner.RunUntil(() => done == 1, 5f));
            foreach (string scene in new[] { "CampaignBulge", "Essentials", "VictoryAnimation", "DefeatAnimation", "Mission1" })
                Assert.True(IsLoaded(scene), scene);
            Assert.False(IsLoaded(GameScenes.Menu));
            Assert.True(Logged("Current mission is: 1"));
            Assert.True(Runner.RunUntil(() => !overlay.activeSelf, 5f));

            EventManager.LoadNextMission();
            Assert.True(Runner.RunUntil(() => done == 2, 5f));
            // Moving on swaps only the mission scene: Mission1 unloads, Mission2 loads, and the
            // campaign scene stays.
            Assert.False(IsLoaded("Mission1"));
            Assert.True(IsLoaded("Mission2") && IsLoaded("CampaignBulge"));

            EventManager.LoadMenu();
            Assert.True(Runner.RunUntil(() => done == 3, 5f));
            Runner.Step();
            Assert.Equal(GameScenes.Menu, SceneManager.GetActiveScene().name);
            Assert.False(IsLoaded("CampaignBulge") || IsLoaded("Mission2"));
            // Returning to the menu must not leave a second loader behind.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadInScenes>());
        }
        finally
        {
            // The handler is static, so it is removed in finally to keep this counter out of later
            // tests.
            LoadInScenes.OnDoneHandler -= onDone;
        }
    }

    [Theory]
    [InlineData(3, "CampaignBaltics", "CampaignBulge")]
    [InlineData(10, "CampaignElAlamein", "CampaignBaltics")]
    public void NextMissionAcrossACampaignEndLoadsTheNextCampaign(int mission, string next, string previous)
    {
        OpenMenu();
        // In this data, mission 3 ends the first campaign and 10 ends the next one. Moving on
        // loads the next campaign scene and unloads the previous one.
        EventManager.SetMission(mission);
        LoadInScenes.Instance.StartScenes();
        Runner.RunSeconds(1f);

        EventManager.LoadNextMission();
        Runner.RunSeconds(1f);

        Assert.True(IsLoaded(next) && IsLoaded("Mission" + (mission + 1)));
        Assert.False(IsLoaded(previous));
    }

    [Fact]
    public void ClearingACampaignUnlocksTheNextMissionAndTheHighestDifficultyAcrossARestart()
    {
        OpenMenu();
        for (int mission = 1; mission <= 3; mission++)
        {
            EventManager.SetMission(mission);
            EventManager.MissionComplete();
        }
        Assert.Equal(4, LevelManager.Instance.UnlockedLevels);
        // The last mission again on difficulty 1, then replayed on difficulty 0.
        EventManager.SetDifficulty(1);
        EventManager.MissionComplete();
        EventManager.SetDifficulty(0);
        EventManager.MissionComplete();
        Restart();

        Assert.Equal(4, LevelManager.Instance.UnlockedLevels);
        // Clearing on difficulty 1 and then replaying on 0 must still report 2 at index 2, so the
        // lower replay does not lower it. Level 4 was never cleared and reports 0.
        Assert.Equal(2, LevelManager.Instance.GetDifficultyUnlocked(2));
        Assert.Equal(0, LevelManager.Instance.GetDifficultyUnlocked(4));
        Assert.True(LevelManager.IsLevelCompleted(3, 0));
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(1, 2)]
    public void ASpecialMissionPickedInTheMenuLoadsAndItsWinRecordsSpecialProgress(int special, int unlocked)
    {
        OpenMenu();
        EventManager.SetMission(3);
        var relay = new GameObject("Selection").AddComponent<LoadInScenesEvents>();

        // The choice goes through a UIButton click, as the menu would send it, before
        // StartScenesSpecial reads it.
        Click("Special" + special, () => relay.SpecialMission(special));
        LoadInScenes.Instance.StartScenesSpecial();
        Runner.RunSeconds(1f);
        Assert.True(IsLoaded("SpecialMission" + special) && LoadInScenes.Instance.isSpecialMission);
        EventManager.MissionComplete();
        Restart();

        // A special clear saves its own completion key and leaves main progress alone. Clearing
        // special 1 raises the special unlock count to 2, while clearing special 2 leaves it at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CompletedSpecial" + special + "Difficulty0", 0));
        Assert.False(LevelManager.IsLevelCompleted(1, 0));
        Assert.Equal((1, unlocked), (LevelManager.Instance.UnlockedLevels, LevelManager.Instance.UnlockedSpecialMissions));
        Assert.Equal((0, 1), (LevelManager.Instance.GetDifficultyUnlocked(3), LevelManager.Instance.GetSpecialDifficultyUnlocked(special)));
    }

    [Fact]
    public void ADailyMissionClearIsNotSaved()
    {
        OpenMenu();
        LoadInScenes.Instance.isDailyMission = true;
        EventManager.MissionComplete();
        // In memory the daily clear raises the unlock count to 2, but after the restart it is back
        // at 1 with nothing completed.
        Assert.Equal(2, LevelManager.Instance.UnlockedLevels);
        Restart();

        Assert.Equal(1, LevelManager.Instance.UnlockedLevels);
        Assert.False(LevelManager.IsLevelCompleted(1, 0));
    }
}
