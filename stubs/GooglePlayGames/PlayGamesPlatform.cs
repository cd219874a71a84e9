// Plain stand-in for the Google Play Games sign-in service (GooglePlayGames), written for this
// game and compiled into it beside the plugin's own PlayGamesClientFactory: the platform Social
// uses once activated, taking its client from that factory.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly IPlayGamesClient client;

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The platform, made on first use whether or not it is activated.</summary>
        public static PlayGamesPlatform Instance =>
            instance ?? (instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient(PlayGamesClientConfiguration.DefaultConfiguration)));

        PlayGamesPlatform(IPlayGamesClient client)
        {
            this.client = client;
            localUser = new PlayGamesLocalUser(client);
        }

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return instance;
        }

        public ILocalUser localUser { get; }

        public void ReportScore(long score, string board, Action<bool> callback) => client.SubmitScore(board, score, callback);

        /// <summary>100 or more unlocks the achievement.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Below 100 this stub does nothing and still reports success. The plugin's
            // ReportProgress also acts on lower values: it reveals the achievement at 0 and sets
            // an incremental achievement's steps from the percentage.
            if (progress >= 100) client.UnlockAchievement(achievementID, callback);
            else callback(true);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) =>
            client.IncrementAchievement(achievementID, steps, callback);

        public void ShowAchievementsUI() => client.ShowAchievementsUI();
        public void ShowLeaderboardUI() => client.ShowLeaderboardUI(null);
        public void ShowLeaderboardUI(string leaderboardId) => client.ShowLeaderboardUI(leaderboardId);
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        readonly IPlayGamesClient client;
        internal PlayGamesLocalUser(IPlayGamesClient client) { this.client = client; }

        public void Authenticate(Action<bool> callback) => client.Authenticate(callback);
        public bool authenticated => client.IsAuthenticated();
    }

    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void IncrementAchievement(string achievementId, int steps, Action<bool> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI(string leaderboardId);
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    /// <summary>The editor's client: nobody signs in and nothing is reported.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback) => callback(false);
        public bool IsAuthenticated() => false;
        public void SubmitScore(string leaderboardId, long score, Action<bool> callback) => callback(false);
        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback) => callback(false);
        public void UnlockAchievement(string achievementId, Action<bool> callback) => callback(false);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI(string leaderboardId) { }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static void d(string msg)
        {
            if (PlayGamesPlatform.DebugLogEnabled) Debug.Log(" *** [Play Games Plugin] DEBUG: " + msg);
        }
    }
}
