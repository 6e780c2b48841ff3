// Stand-in for the Unity Ads service: ads are ready once Initialize has been called,
// and showing one prints a line and reports the result to the caller at once.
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
        internal static volatile bool initialized;

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool isReady()
        {
            return initialized;
        }

        public static bool IsReady(string zoneId)
        {
            return initialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        // Reports Finished when ready, Failed when not initialised.
        public static void Show(string zoneId, ShowOptions options)
        {
            string zone = zoneId ?? "default";
            bool ready = initialized;
            Console.WriteLine(ready ? "[ads] showing video in zone " + zone : "[ads] not ready, cannot show video in zone " + zone);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
