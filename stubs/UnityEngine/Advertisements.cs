// Stands in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: an ad is
// ready once the service is initialised, and each one shown is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("ad " + placementId);
            options.resultCallback(ShowResult.Finished);
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
