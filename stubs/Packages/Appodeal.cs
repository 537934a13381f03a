// Stand-in for the Appodeal ads SDK: no ad is shown; it prints the ad types asked for and reports the ad
// shown, unless a test has made none available.
using System;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public static bool AdsAvailable = true;

        public static void initialize(string appKey, int adTypes) => Console.WriteLine("Appodeal.initialize: ad types " + adTypes);

        public static bool show(int adTypes)
        {
            Console.WriteLine("Appodeal.show: ad type " + adTypes + (AdsAvailable ? ", shown" : ", none available"));
            return AdsAvailable;
        }
    }
}
