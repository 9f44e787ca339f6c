// Stand-in for the AdColony rewarded-ad plugin: an ad is ready at once; a show logs itself and grants the reward.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public sealed class AppOptions
    {
    }

    public sealed class AdOptions
    {
    }

    public sealed class Zone
    {
        internal Zone()
        {
        }
    }

    public sealed class InterstitialAd
    {
        internal InterstitialAd(string zoneId)
        {
            ZoneId = zoneId;
        }

        public string ZoneId { get; private set; }

        public bool Expired { get; internal set; }
    }

    public static class Ads
    {
        private static readonly List<string> _zones = new List<string>();

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions options, params string[] zoneIds)
        {
            _zones.Clear();
            _zones.AddRange(zoneIds ?? new string[0]);
            Debug.Log("AdColony Configure " + appId + " zones " + string.Join(",", _zones));
            var zones = _zones.ConvertAll(id => new Zone());
            OnConfigurationCompleted?.Invoke(zones);
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            // Answers at once, inside this call, with an ad that is always ready. The real plugin
            // answers later, after loading the ad over the network.
            OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId));
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired)
            {
                Debug.Log("AdColony ShowAd ignored: " + (ad == null ? "no ad" : "ad expired " + ad.ZoneId));
                return;
            }
            ad.Expired = true;
            Debug.Log("AdColony rewarded ad shown " + ad.ZoneId);
            // The reward name and amount are fixed here whatever the zone. The real plugin reports
            // the reward set up for that zone.
            OnRewardGranted?.Invoke(ad.ZoneId, true, "coin", 1);
            OnClosed?.Invoke(ad);
        }
    }
}
