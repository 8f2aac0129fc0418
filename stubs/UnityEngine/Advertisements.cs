// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is ready and finishes unless a test
// says otherwise; one console line per call.
using System;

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
        private static bool ready = true;
        private static ShowResult nextResult = ShowResult.Finished;

        // For tests: whether IsReady answers true (it does until set otherwise).
        public static void SetReadyForTest(bool isReady)
        {
            ready = isReady;
        }

        // For tests: the answer of the next Show only; later ones finish again.
        public static void SetNextResultForTest(ShowResult result)
        {
            nextResult = result;
        }

        public static bool IsReady(string placementId = null)
        {
            Console.WriteLine("[ads] IsReady " + (placementId ?? "(default)") + " -> " + ready);
            return ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ready ? nextResult : ShowResult.Failed;
            nextResult = ShowResult.Finished;
            Console.WriteLine("[ads] Show " + (placementId ?? "(default)") + " -> " + result);
            options?.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            public static void Show(string placementId)
            {
                Console.WriteLine("[ads] Banner.Show " + placementId);
            }

            public static void Hide()
            {
                Console.WriteLine("[ads] Banner.Hide");
            }
        }
    }
}
