// Stand-in for the Unity Ads service (UnityEngine.Advertisements), written for this game: no ad is
// shown; once initialized a placement is ready, and Show reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Ads initialized: " + gameId);
        }

        public static bool IsReady(string placementId) => isInitialized && !string.IsNullOrEmpty(placementId);

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad shown: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
