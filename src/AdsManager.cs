/*
 * Init subscribes to the AdColony Ads events and configures once. The finished configuration
 * requests an interstitial, which is kept in _ad when it arrives. ShowAds clears _isReward and
 * stores the callback, and the reward event sets the flag. Closing passes that flag to the
 * callback and requests the next ad at once. OnDestroy removes the handlers only if Init added
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AdColony;

/// <summary>
/// Drives the rewarded-ad network: one ad is kept ready, and ShowAds calls back with whether the
/// reward was granted.
/// </summary>
public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    public string _appId = "YOUR_ADCOLONY_APP_ID";
    public string _zoneId = "YOUR_ADCOLONY_ZONE_ID";

    /// <summary>
    /// Set while an ad shows; StageManager clears it on the focus return the ad causes.
    /// </summary>
    public bool _isAdShow { get; set; }

    private InterstitialAd _ad;
    private Action<bool> _callback;
    private bool _isReward;
    private bool _isInit;

    public void Init()
    {
        // A repeated call returns here, so the static events are never subscribed twice.
        if (_isInit)
            return;
        _isInit = true;
        Ads.OnConfigurationCompleted += OnConfigurationCompleted;
        Ads.OnRequestInterstitial += OnRequestInterstitial;
        Ads.OnRewardGranted += OnRewardGranted;
        Ads.OnClosed += OnClosed;
        Ads.Configure(_appId, new AppOptions(), _zoneId);
    }

    private void OnConfigurationCompleted(List<Zone> zones)
    {
        RequestAd();
    }

    private void RequestAd()
    {
        Ads.RequestInterstitialAd(_zoneId, new AdOptions());
    }

    private void OnRequestInterstitial(InterstitialAd ad)
    {
        _ad = ad;
    }

    private void OnRewardGranted(string zoneId, bool success, string name, int amount)
    {
        _isReward = success;
    }

    private void OnClosed(InterstitialAd ad)
    {
        _ad = null;
        // The callback is taken and cleared before it runs, so it fires once per ad even if it
        // calls ShowAds again.
        Action<bool> callback = _callback;
        _callback = null;
        if (callback != null)
            callback(_isReward);
        RequestAd();
    }

    public bool GetAdReady()
    {
        return _ad != null && !_ad.Expired;
    }

    public void ShowAds(Action<bool> callback)
    {
        // With no ready, unexpired ad this returns at once, and the callback is never invoked.
        if (!GetAdReady())
            return;
        _callback = callback;
        _isReward = false;
        _isAdShow = true;
        Ads.ShowAd(_ad);
    }

    protected override void OnDestroy()
    {
        if (_isInit)
        {
            Ads.OnConfigurationCompleted -= OnConfigurationCompleted;
            Ads.OnRequestInterstitial -= OnRequestInterstitial;
            Ads.OnRewardGranted -= OnRewardGranted;
            Ads.OnClosed -= OnClosed;
        }
        base.OnDestroy();
    }
}
