// Stand-in for the Heyzap ads SDK: no ad network; a fetch makes one rewarded ad ready, showing it uses it up.
// No reward is granted here.
using UnityStandIn;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisher_id, int options)
        {
            Output.Line("ad start " + publisher_id);
        }
    }

    public class HZIncentivizedAd
    {
        static bool ready;

        public static void Fetch()
        {
            ready = true;
            Output.Line("ad fetched");
        }

        public static bool IsAvailable()
        {
            return ready;
        }

        public static void Show()
        {
            if (!ready) return;
            ready = false;
            Output.Line("ad shown");
        }
    }
}
