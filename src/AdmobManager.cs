/*
 * Wraps the Google Mobile Ads banner and interstitial for the game. Init creates both ads from the
 * Android unit IDs, sizes the banner by the device's diagonal, loads both and leaves the banner
 * hidden. SetBanner then shows or hides the banner, and SetFullBanner shows the interstitial when
 * allowed, stamping GameManager._admobDelay with the UTC ticks of each show. The close handler
 * reloads the interstitial and clears _isFullAdOpening, so another interstitial can only be shown
 * after the previous one has closed. Init must run first, since SetFullBanner reads _interstitial
 * directly.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
public class AdmobManager : SingletonMonoBehaviour<AdmobManager>
{
    
    BannerView _bannerView;
    InterstitialAd _interstitial;

    string _bannerID;
    string _fullBannerId;
    /// <summary>
    /// True from a successful Show until the close event; while it is set, SetFullBanner refuses to
    /// show another interstitial.
    /// </summary>
    public bool _isFullAdOpening { get; private set; }
    /// <summary>
    /// Set at the end of Init; until then SetBanner does nothing.
    /// </summary>
    bool _isInit;
    
    //광고
    public string _googleBaner = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string _googlefullBannerId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string _iosBaner = "YOUR_IOS_BANNER_AD_UNIT_ID";
    public string _iosfullBannerId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        _bannerID = _googleBaner;
        _fullBannerId = _googlefullBannerId;
        _interstitial = new InterstitialAd(_fullBannerId);
        _interstitial.OnAdClosed += EventAdClose;
        _interstitial.OnAdLoaded += EventAdLoaded;
        _interstitial.OnAdOpening += EventAdOpening;

        // Devices over 6.5 inches diagonal get a SmartBanner and others get the fixed-size Banner;
        // both sit at the top.
        if (SingletonMonoBehaviour<GameManager>.Instance.DeviceDiagonalSizeInInches() > 6.5f)
            _bannerView = new BannerView(_bannerID, AdSize.SmartBanner, AdPosition.Top);
        else
            _bannerView = new BannerView(_bannerID, AdSize.Banner, AdPosition.Top);
        // One request serves both loads; the banner is loaded and then hidden until
        // SetBanner(true) is called.
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
        _bannerView.LoadAd(request);
        _bannerView.Hide();
        _isInit = true;
    }

    void EventAdOpening(object sender, EventArgs args)
    {
    }

    void EventAdLoaded(object sender, EventArgs args)
    {
    }
    /// <summary>
    /// Requests the next interstitial at once so one can be ready for the next SetFullBanner call.
    /// </summary>
    void EventAdClose(object sender, EventArgs args)
    {
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
        _isFullAdOpening = false;
    }

    /// <summary>
    /// Returns true only when an interstitial is actually shown. noTime skips the cooldown;
    /// otherwise a show is refused while fewer than FireBaseDatabaseManager._admobDelayCount
    /// minutes have passed since the last one. For example, with a count of 3 and the last show 2
    /// minutes ago, it returns false.
    /// </summary>
    public bool SetFullBanner(bool noTime)
    {
        if (_isFullAdOpening)
            return false;

        // Players with the _isNoBanner flag never get an interstitial.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
            return false;

        if (noTime)
        {
            if (_interstitial.IsLoaded())
            {
                SingletonMonoBehaviour<GameManager>.Instance._admobDelay = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks;
                _interstitial.Show();
                _isFullAdOpening = true;              
                return true;
            }
            else
            {
                AdRequest request = new AdRequest.Builder().Build();
                _interstitial.LoadAd(request);
                return false;
            }
        }
        else
        {
            // A stamp of 0 means nothing has been shown yet, so the first call is not throttled.
            if (SingletonMonoBehaviour<GameManager>.Instance._admobDelay != 0)
                if ((new TimeSpan(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks - SingletonMonoBehaviour<GameManager>.Instance._admobDelay).TotalMinutes) < SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._admobDelayCount)
                    return false;
        }

        if (_interstitial.IsLoaded())
        {         
            SingletonMonoBehaviour<GameManager>.Instance._admobDelay = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks;
            _interstitial.Show();
            _isFullAdOpening = true;

            return true;
        }
        else
        {
            // When nothing is loaded, a load is started and the call reports false; a later call
            // can show the result.
            AdRequest request = new AdRequest.Builder().Build();
            _interstitial.LoadAd(request);
            return false;
        }
    }

    void GetNewFullAds()
    {
        _interstitial.Destroy();
        _interstitial = new InterstitialAd(_fullBannerId);
        _interstitial.OnAdClosed += EventAdClose;
        _interstitial.OnAdLoaded += EventAdLoaded;
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
    }

    /// <summary>
    /// Shows the banner only when asked to and _isNoBanner is off; every other case hides it.
    /// </summary>
    public void SetBanner(bool isShow)
    {
        if (!_isInit)
            return;
        if (isShow && !SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
        {
            _bannerView.Show();
        }
        else
        {
            _bannerView.Hide();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();      
    }
}
