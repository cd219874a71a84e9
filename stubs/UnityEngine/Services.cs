// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms), written for this game:
// device and service calls. Social answers through its local platform until another is made
// active; the Android Java bridge records the intent ShareCtrl builds and reports the started
// activity through Debug.Log; WWW makes a real GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform Social uses until another one is activated: it logs what it is asked.</summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Local score " + score + " on " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Local achievement " + achievementID + ": " + progress);
            callback(true);
        }

        public void ShowAchievementsUI() => Debug.Log("Local achievements UI");
        public void ShowLeaderboardUI() => Debug.Log("Local leaderboard UI");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active { get => active ?? (active = new Local()); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    /// <summary>A Java object as a record: its class, arguments, and the calls made on it.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object[] args;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        /// <summary>java.io.File.exists checks the file; other calls are recorded and return this object.</summary>
        public T Call<T>(string methodName, params object[] callArgs)
        {
            if (className == "java.io.File" && methodName == "exists") return (T)(object)File.Exists((string)args[0]);
            calls.Add(methodName + "(" + string.Join(", ", callArgs) + ")");
            return this is T self ? self : default;
        }

        public void Call(string methodName, params object[] callArgs) =>
            Debug.Log("Android " + this + "." + methodName + "(" + string.Join(", ", callArgs) + ")");

        public override string ToString() =>
            className + "(" + string.Join(", ", args) + ")" + string.Concat(calls.Select(c => "." + c));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string name;

        public AndroidJavaClass(string className) : base(className) { name = className; }

        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(string) ? (T)(object)(name + "." + fieldName) : (T)(object)new AndroidJavaObject(name + "." + fieldName);

        public T CallStatic<T>(string methodName, params object[] callArgs) =>
            (T)(object)new AndroidJavaObject(name + "." + methodName, callArgs);
    }

    /// <summary>A real GET; error holds the failure, if any.</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        bool isDone;

        public WWW(string url)
        {
            client.GetStringAsync(url).ContinueWith(t =>
            {
                if (t.IsFaulted) error = t.Exception.GetBaseException().Message;
                isDone = true;
            });
        }

        public string error { get; private set; }
        public override bool keepWaiting => !isDone;
    }
}
