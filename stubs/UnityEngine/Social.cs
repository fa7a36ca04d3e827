// Stand-in for UnityEngine's Social API and UnityEngine.SocialPlatforms: not signed in unless a test sets Social.SignInSucceeds; score reports and UI requests are recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // Not Unity API: what a test controls and reads.
        public static bool SignInSucceeds;
        public static readonly List<(long score, string board, bool success)> ReportedScores = new List<(long, string, bool)>();
        public static readonly List<string> ShownUI = new List<string>();

        static Social()
        {
            UnityStandIn.Runner.OnReset += () =>
            {
                SignInSucceeds = false;
                ReportedScores.Clear();
                ShownUI.Clear();
                Active = new Local();
            };
        }

        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        int rank { get; }
        long value { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    // The platform behind Social until another one (Play Games) is activated.
    public class Local : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new Impl.LocalUser();

        // A report only succeeds while signed in; it is recorded either way.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool success = localUser.authenticated;
            Social.ReportedScores.Add((score, board, success));
            callback?.Invoke(success);
        }

        public void ShowLeaderboardUI() => Social.ShownUI.Add("Leaderboard");
        public void ShowAchievementsUI() => Social.ShownUI.Add("Achievements");
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        // Settable so a test can sign the user out again.
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = authenticated || Social.SignInSucceeds;
            callback?.Invoke(authenticated);
        }
    }
}
