// Stand-in for the ad service (UnityEngine.Advertisements): no ads are fetched or shown. Whether
// an ad is ready and how the viewer ends it are settings that only tests change.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult viewerEnds = ShowResult.Finished;

        public static bool IsReady() => ready;
        public static void Show(ShowOptions options) => options.resultCallback?.Invoke(viewerEnds);
    }
}
