// Plain stand-in for the Google Play Games sign-in service (GooglePlayGames.Native,
// GooglePlayGames.Android), written for this game: the device's client. The local player signs
// in; best scores, achievement steps and unlocks are kept per id, and each report and UI shown is
// one Debug.Log line.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.Android
{
    /// <summary>The Android side the native client runs on; it holds the device's local player.</summary>
    public class AndroidClient
    {
        public string PlayerName => "Local player";
    }
}

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        readonly Android.AndroidClient android;
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        readonly HashSet<string> unlocked = new HashSet<string>();
        bool signedIn;

        public NativeClient(PlayGamesClientConfiguration config, Android.AndroidClient android)
        {
            this.android = android;
        }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Debug.Log("Play Games: signed in as " + android.PlayerName);
            callback(true);
        }

        public bool IsAuthenticated() => signedIn;

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            bestScores.TryGetValue(leaderboardId, out var best);
            bestScores[leaderboardId] = Math.Max(best, score);
            Debug.Log("Play Games: score " + score + " on " + leaderboardId + ", best " + bestScores[leaderboardId]);
            callback(signedIn);
        }

        public void IncrementAchievement(string achievementId, int count, Action<bool> callback)
        {
            steps.TryGetValue(achievementId, out var done);
            steps[achievementId] = done + count;
            Debug.Log("Play Games: " + achievementId + " +" + count + " steps, " + steps[achievementId] + " in all");
            callback(signedIn);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (unlocked.Add(achievementId)) Debug.Log("Play Games: " + achievementId + " unlocked");
            callback(signedIn);
        }

        public void ShowAchievementsUI() => Debug.Log("Play Games: achievements shown");

        public void ShowLeaderboardUI(string leaderboardId) =>
            Debug.Log("Play Games: leaderboard " + (leaderboardId ?? "list") + " shown");
    }
}
