/*
 * Shows the player's world and friends rank on the leaderboard for the current tank type, and
 * posts endless-mode kills to it. The login state toggles between two UI roots, and once the
 * player is signed in, ranks are loaded from Google Play Games. Kills posted while signed out are
 * also saved locally. A later fetch reports that saved value when it is higher than the remote
 * score.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardHighscore : MonoBehaviour {
    [Serializable]
    public class LeaderboardData {
        public TankType TankType;

        public string LeaderBoardID;
    }

    /// <summary>
    /// Maps each tank type to a leaderboard id, and GetLeaderboardID returns the first entry whose
    /// type matches.
    /// </summary>
    public LeaderboardData[] LeaderboardIDs;

    public GameObject NotLoggedInState;
    public GameObject LoggedInState;

    public Text WorldRank;
    public Text SocialRank;
    public Text TankName;

    public bool PostScoreOnStart;

    private void OnEnable() {
        bool authenticated = Social.localUser.authenticated;
        NotLoggedInState.SetActive(!authenticated);
        LoggedInState.SetActive(authenticated);
        WorldRank.text = "-";
        SocialRank.text = "-";
        // The tank name is shown whether or not the player is signed in.
        TankName.text = Database.Instance.GetTankData(Account.Instance.CurrentShipIndex).UIFriendlyName;

        if (authenticated) {
            FetchScore();
        }
    }

    private void OnDisable() {
        WorldRank.text = "-";
        SocialRank.text = "-";
    }

    void Start() {
        if (PostScoreOnStart) {
            PostScore();
        }
    }

    public void LogIn() {
        Social.localUser.Authenticate(LoggedIn);
    }

    /// <summary>
    /// Callback from Authenticate; on failure the not-logged-in UI stays as it is.
    /// </summary>
    void LoggedIn(bool state) {
        if (state) {
            NotLoggedInState.SetActive(false);
            LoggedInState.SetActive(true);

            FetchScore();
        }
    }

    public void ShowLeaderboard() {
        Debug.Log("SHOW");
        Social.ShowLeaderboardUI();
    }

    void PostScore() {
        string id = GetLeaderboardID();

        if (!Social.localUser.authenticated) {
            // Saved only when signed out, so the kills survive until FetchScore can compare them
            // with the remote best.
            SecurePlayerPrefs.SetInt("EndlessKills", EndlessManager.Instance.TotalWaveStats.Kills);
        }

        if (string.IsNullOrEmpty(id)) {
            Debug.LogError("Leaderboard ID is empty!");
        }

        Social.ReportScore(EndlessManager.Instance.TotalWaveStats.Kills, id, success => { Debug.Log("Post score success: " + success); });
    }

    /// <summary>
    /// Returns null when no entry matches the current tank's type, which FetchScore treats as
    /// nothing to load.
    /// </summary>
    string GetLeaderboardID() {
        TankType t = Database.Instance.Tanks[Account.Instance.CurrentShipIndex].TankType;

        for (int i = 0; i < LeaderboardIDs.Length; ++i) {
            if (t == LeaderboardIDs[i].TankType) {
                return LeaderboardIDs[i].LeaderBoardID;
            }
        }

        return null;
    }

    void FetchScore() {
        string id = GetLeaderboardID();

        if (!string.IsNullOrEmpty(id)) {
            PlayGamesPlatform.Instance.LoadScores(id, LeaderboardStart.PlayerCentered, 100,
                LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => {
                    // A rank of 0 is shown as a dash, the same placeholder used before any result
                    // arrives.
                    WorldRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();

                    Debug.Log("Load global rank success");

                    // The stored kills are reported directly when they beat the remote best.
                    int storedKills = SecurePlayerPrefs.GetInt("EndlessKills", 0);
                    if (storedKills > data.PlayerScore.value) {
                        Social.ReportScore(storedKills, id, success => { Debug.Log("Post score success: " + success); });
                    }
                });

            // The second request reads the same leaderboard from the social collection, so the two
            // ranks arrive independently and in either order.
            PlayGamesPlatform.Instance.LoadScores(id, LeaderboardStart.PlayerCentered, 100,
                LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, data => {
                    SocialRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();

                    Debug.Log("Load social rank success");
                });
        }
    }
}
