// Stands in for Unity Ads (UnityEngine.Advertisements): no ad network, so a shown ad answers next frame with what the host set.
using System;
using Standins;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Host setting: what the viewer does with the next ads; Failed (no ad shown) unless a test says otherwise.
        public static ShowResult ViewerResult = ShowResult.Failed;
        static bool initialized;

        static Advertisement()
        {
            EngineHost.Resetting += () => { ViewerResult = ShowResult.Failed; initialized = false; };
        }

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("Advertisement.Initialize " + gameId + " (no ad network here)");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = initialized ? ViewerResult : ShowResult.Failed;
            Debug.Log("Advertisement.Show " + placementId + ": " + result);
            FrameRunner.Later(() => showOptions.resultCallback?.Invoke(result));
        }
    }
}
