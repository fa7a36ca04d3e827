// Stand-in for Google Play Games: a Social platform that is not signed in unless a test signs in; leaderboards answer from the scores reported this run.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform _instance;

        static PlayGamesPlatform() { UnityStandIn.Runner.OnReset += () => _instance = null; }

        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // The player's best successful report on the board, ranked 1; rank 0 when there is none.
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var best = new PlayGamesScore();
            foreach (var r in Social.ReportedScores)
                if (r.success && r.board == leaderboardId && (best.rank == 0 || r.score > best.value))
                    best = new PlayGamesScore { rank = 1, value = r.score };
            callback(new LeaderboardScoreData { PlayerScore = best });
        }
    }

    public class PlayGamesScore : IScore
    {
        public int rank { get; internal set; }
        public long value { get; internal set; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
    }
}
