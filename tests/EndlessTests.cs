/*
 * Tests endless mode's end-of-run leaderboard posting, the leaderboard and achievement buttons,
 * the scene set that Play Endless loads, and the wave, death and repair-offer flow. Each test
 * builds its objects inside Runner.Build, advances frames with Runner.Step, and asserts on what
 * Social, SceneManager and the static EventManager record. The helpers Run, EndScreen and
 * EndlessScene build the fixtures. A test sets the kill count or sign-in state before it builds
 * the end screen, because the board posts during its first step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Ads;
using WelbeVel.UI;
using Xunit;

public class EndlessTests : EngineTest
{
    // The run's manager as the endless scene holds it, kept from starting waves.
    static EndlessManager Run(int kills)
    {
        EndlessManager manager = null;
        Runner.Build(() =>
        {
            manager = new GameObject("Endless").AddComponent<EndlessManager>();
            manager.enabled = false;
            // These kills are the score the end screen posts; the tests pass 12 and 9 and expect
            // those exact values in Social.ReportedScores.
            manager.TotalWaveStats.Kills = kills;
        });
        return manager;
    }

    // The end-of-run screen's leaderboard panel, posting the run's kills when it starts.
    static LeaderboardHighscore EndScreen()
    {
        LeaderboardHighscore board = null;
        Runner.Build(() =>
        {
            GameObject go = new GameObject("Leaderboard");
            board = go.AddComponent<LeaderboardHighscore>();
            // This is the only tank-to-board entry, so the "light" id asserted in the tests can
            // only come from here.
            board.LeaderboardIDs = new[] { new LeaderboardHighscore.LeaderboardData { TankType = TankType.LightTank, LeaderBoardID = "light" } };
            board.NotLoggedInState = new GameObject("NotLoggedIn");
            board.LoggedInState = new GameObject("LoggedIn");
            board.WorldRank = new GameObject("World").AddComponent<Text>();
            board.SocialRank = new GameObject("Social").AddComponent<Text>();
            board.TankName = new GameObject("Name").AddComponent<Text>();
            // With this set, the board posts during its start, and the Step below runs that start
            // before the board is returned.
            board.PostScoreOnStart = true;
        });
        Runner.Step();
        return board;
    }

    [Fact]
    public void SignedInTheRunsKillsGoToTheLeaderboardOfTheTankThatPlayed()
    {
        OpenMenu();
        // Sign-in must succeed and be completed before EndScreen, or the post at start would be
        // made signed out.
        Social.SignInSucceeds = true;
        Social.localUser.Authenticate(_ => { });
        Run(12);

        EndScreen();

        // Each report is a (score as long, board id, success) tuple; Assert.Single shows the
        // signed-in end screen posts exactly once.
        Assert.Equal((12L, "light", true), Assert.Single(Social.ReportedScores));
    }

    [Fact]
    public void SignedOutTheKillsAreKeptAndPostedAfterSignIn()
    {
        OpenMenu();
        Run(9);
        LeaderboardHighscore board = EndScreen();
        // Signed out, the run's 9 kills are saved under "EndlessKills", the first report fails,
        // and the not-logged-in panel is shown.
        Assert.Equal(9, SecurePlayerPrefs.GetInt("EndlessKills"));
        Assert.False(Social.ReportedScores[0].success);
        Assert.True(board.NotLoggedInState.activeSelf);

        Social.SignInSucceeds = true;
        board.LogIn();

        // After LogIn succeeds, the saved 9 is posted again, so the latest report (^1) is the
        // successful one.
        Assert.Equal((9L, "light", true), Social.ReportedScores[^1]);
        Assert.True(board.LoggedInState.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeaderboardAndAchievementButtonsShowTheirUIOrSignIn(bool signedIn)
    {
        // signedIn only decides whether the user is authenticated before the buttons exist.
        Social.SignInSucceeds = signedIn;
        if (signedIn)
            Social.localUser.Authenticate(_ => { });
        GameObject leaderboards = null, achievements = null;
        Runner.Build(() =>
        {
            leaderboards = new GameObject("Leaderboards", typeof(UIButton), typeof(ShowLeaderboardsUI));
            achievements = new GameObject("Achievements", typeof(UIButton), typeof(ShowAchievementsUI));
        });
        // From here sign-in succeeds in both cases. Signed out, the leaderboard click only signs
        // in and shows nothing, and the achievements click then finds the user authenticated and
        // shows its UI. That gives ["Achievements"] against ["Leaderboard", "Achievements"].
        Social.SignInSucceeds = true;

        UIInput.Click(leaderboards);
        UIInput.Click(achievements);

        Assert.Equal(signedIn ? new[] { "Leaderboard", "Achievements" } : new[] { "Achievements" }, Social.ShownUI);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void PlayEndlessLoadsTheEndlessSceneSet()
    {
        OpenMenu();
        GameObject button = null;
        Runner.Build(() => button = new GameObject("PlayEndless", typeof(UIButton), typeof(PlayEndless)));

        UIInput.Click(button);

        // RunUntil returns false if the Endless scene isn't loaded within its limit of 5, and the
        // assertion then fails.
        Assert.True(Runner.RunUntil(() => SceneManager.GetSceneByName("Endless").isLoaded, 5));
        foreach (string scene in new[] { "CampaignBulge", "Essentials", "EndlessClearAnimation", "EndlessFailAnimation" })
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded, scene);
        // Play Endless replaces the menu rather than loading on top of it.
        Assert.False(SceneManager.GetSceneByName(GameScenes.Menu).isLoaded);
    }

    // The endless scene: the mission's managers, an enemy tank to spawn, the run's manager, the
    // repair offer's menu and the rewarded video, and the player's tank.
    static EndlessManager EndlessScene(out PlayerHealth player, out EmergencyRepair repair)
    {
        AITests.Mission();
        GameObject enemy = Runner.NewPrefab("Enemy");
        AITests.Rig<EndlessAI>(enemy, null);
        // The enemy prefab is listed as a LightTank, matching the manager's only EnemyTypes entry,
        // so waves spawn this prefab.
        Database.Instance.Enemies.Add(new Database.Enemy { Type = TankType.LightTank, Prefab = enemy });
        EndlessManager manager = null;
        EmergencyRepair offer = null;
        Object.FindObjectOfType<GameManager>().EnemyDestroyedEffect = Runner.NewPrefab("Wreck");
        Runner.Build(() =>
        {
            new GameObject("Spawner").AddComponent<SpawnManager>();
            new GameObject("Projectiles").AddComponent<PathologicalGames.SpawnPool>();
            new GameObject("Ads").AddComponent<ChiefMediationHandler>().gameObject.AddComponent<VideoAdHandler>();
            GameObject repairMenu = new GameObject("EmergencyRepair", typeof(RectTransform));
            // The repair menu starts inactive, so the test can see the offer open on the player's
            // death by checking activeSelf.
            repairMenu.SetActive(false);
            offer = repairMenu.AddComponent<EmergencyRepair>();
            MenuManager menus = new GameObject("Menus").AddComponent<MenuManager>();
            menus.Menus = new[] { (RectTransform)repairMenu.transform };
            menus.OkayButton = new GameObject("Okay").AddComponent<UIButton>();
            menus.YesButton = new GameObject("Yes").AddComponent<UIButton>();
            menus.NoButton = new GameObject("No").AddComponent<UIButton>();
            manager = new GameObject("Endless").AddComponent<EndlessManager>();
            manager.EnemyTypes = new[] { TankType.LightTank };
            manager.SpawnPoints = new[] { new GameObject("A").transform, new GameObject("B").transform };
            // The two spawn points are 50 apart, and the player is placed 100 units behind them
            // below.
            manager.SpawnPoints[1].position = new Vector3(50, 0, 0);
        });
        player = BattleTests.PlayerTank(new Vector3(0, 0, -100));
        repair = offer;
        return manager;
    }

    static void KillEnemies()
    {
        foreach (EndlessAI enemy in Object.FindObjectsOfType<EndlessAI>())
            enemy.GetComponent<Health>().TakeDamage(1e6f);
        Runner.Step();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WavesClearAndGrowAndADeathOffersOneRepairBeforeTheRunEnds(bool watchVideo)
    {
        var waves = new System.Collections.Generic.List<string>();
        // These handlers record the wave events in order. EventManager's events are static, so the
        // finally block removes them to keep them out of later tests.
        EventManager.GenericDelegate<int> start = w => waves.Add("start " + w), clear = w => waves.Add("clear " + w), failed = w => waves.Add("failed " + w);
        EventManager.OnWaveStart += start;
        EventManager.OnWaveClear += clear;
        EventManager.OnWaveFailed += failed;
        try
        {
            EndlessManager manager = EndlessScene(out PlayerHealth player, out EmergencyRepair repair);
            Runner.Step();
            // The first wave spawns 2 enemies, and after LoadNextWave the second spawns 3.
            Assert.Equal(2, Object.FindObjectsOfType<EndlessAI>().Length);
            KillEnemies();
            manager.LoadNextWave();
            Runner.Step();
            Assert.Equal(3, Object.FindObjectsOfType<EndlessAI>().Length);

            // 1000 damage kills the player, which must open the one repair offer instead of ending
            // the run at once.
            player.TakeDamage(1000);
            Assert.True(repair.gameObject.activeSelf);
            if (watchVideo)
            {
                repair.WatchAd();
                // Two steps let the rewarded video finish and restore the player to full health.
                Runner.Step(2);
                Assert.Equal(player.StartHealth, player.CurrentHealth);
                Assert.False(repair.gameObject.activeSelf);
                // A second death after the repair does not offer another one.
                player.TakeDamage(1000);
                Assert.False(repair.gameObject.activeSelf);
            }
            else
                repair.Close();

            // Both branches end with "failed 2": the second death with the video, and closing the
            // offer without it.
            Assert.Equal(new[] { "start 1", "clear 1", "start 2", "failed 2" }, waves);
            // Only the 2 first-wave kills count; the second wave's 3 enemies were never killed.
            Assert.Equal(2, EndlessManager.Instance.TotalWaveStats.Kills);
        }
        finally
        {
            EventManager.OnWaveStart -= start;
            EventManager.OnWaveClear -= clear;
            EventManager.OnWaveFailed -= failed;
        }
    }
}
