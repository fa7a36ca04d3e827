using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.UI;
using Xunit;

public class EndlessTests : EngineTest
{
    static void OpenMenu()
    {
        SceneManager.LoadScene(GameScenes.Menu);
        Runner.Step();
    }

    // The run's manager as the endless scene holds it, kept from starting waves.
    static EndlessManager Run(int kills)
    {
        EndlessManager manager = null;
        Runner.Build(() =>
        {
            manager = new GameObject("Endless").AddComponent<EndlessManager>();
            manager.enabled = false;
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
            board.LeaderboardIDs = new[] { new LeaderboardHighscore.LeaderboardData { TankType = TankType.LightTank, LeaderBoardID = "light" } };
            board.NotLoggedInState = new GameObject("NotLoggedIn");
            board.LoggedInState = new GameObject("LoggedIn");
            board.WorldRank = new GameObject("World").AddComponent<Text>();
            board.SocialRank = new GameObject("Social").AddComponent<Text>();
            board.TankName = new GameObject("Name").AddComponent<Text>();
            board.PostScoreOnStart = true;
        });
        Runner.Step();
        return board;
    }

    [Fact]
    public void SignedInTheRunsKillsGoToTheLeaderboardOfTheTankThatPlayed()
    {
        OpenMenu();
        Social.SignInSucceeds = true;
        Social.localUser.Authenticate(_ => { });
        Run(12);

        EndScreen();

        Assert.Equal((12L, "light", true), Assert.Single(Social.ReportedScores));
    }

    [Fact]
    public void SignedOutTheKillsAreKeptAndPostedAfterSignIn()
    {
        OpenMenu();
        Run(9);
        LeaderboardHighscore board = EndScreen();
        Assert.Equal(9, SecurePlayerPrefs.GetInt("EndlessKills"));
        Assert.False(Social.ReportedScores[0].success);
        Assert.True(board.NotLoggedInState.activeSelf);

        Social.SignInSucceeds = true;
        board.LogIn();

        Assert.Equal((9L, "light", true), Social.ReportedScores[^1]);
        Assert.True(board.LoggedInState.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeaderboardAndAchievementButtonsShowTheirUIOrSignIn(bool signedIn)
    {
        Social.SignInSucceeds = signedIn;
        if (signedIn)
            Social.localUser.Authenticate(_ => { });
        GameObject leaderboards = null, achievements = null;
        Runner.Build(() =>
        {
            leaderboards = new GameObject("Leaderboards", typeof(UIButton), typeof(ShowLeaderboardsUI));
            achievements = new GameObject("Achievements", typeof(UIButton), typeof(ShowAchievementsUI));
        });
        Social.SignInSucceeds = true;

        UIInput.Click(leaderboards);
        UIInput.Click(achievements);

        Assert.Equal(signedIn ? new[] { "Leaderboard", "Achievements" } : new[] { "Achievements" }, Social.ShownUI);
        Assert.True(Social.localUser.authenticated);
    }
}
