// Stand-in for the Chartboost SDK, not the service: no network; it remembers where it was asked to
// show an interstitial.
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation();
    }

    public static class Chartboost
    {
        public static readonly List<CBLocation> shown = new List<CBLocation>();

        public static void showInterstitial(CBLocation location) { shown.Add(location); }
    }
}
