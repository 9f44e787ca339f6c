// Stand-in for the Google Mobile Ads (AdMob) plugin: ads load at once; showing one logs it and reports opening, and closing on the next frame.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(0, 0, true);

        private AdSize(int width, int height, bool isSmartBanner = false)
        {
            Width = width;
            Height = height;
            IsSmartBanner = isSmartBanner;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsSmartBanner { get; private set; }

        public override string ToString()
        {
            return IsSmartBanner ? "SmartBanner" : Width + "x" + Height;
        }
    }

    public sealed class AdRequest
    {
        private AdRequest()
        {
        }

        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public sealed class CustomNativeEventArgs : EventArgs
    {
    }

    public sealed class BannerView
    {
        private readonly string _adUnitId;
        private readonly AdSize _size;
        private readonly AdPosition _position;
        private bool _visible = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _size = adSize;
            _position = position;
        }

        public void LoadAd(AdRequest request)
        {
            // No request goes out and no event is raised here. A real banner loads asynchronously
            // and can fail.
            Debug.Log("GoogleMobileAds banner loaded " + _adUnitId + " " + _size + " at " + _position);
            if (_visible)
            {
                Debug.Log("GoogleMobileAds banner shown");
            }
        }

        public void Show()
        {
            _visible = true;
            Debug.Log("GoogleMobileAds banner shown");
        }

        public void Hide()
        {
            _visible = false;
            Debug.Log("GoogleMobileAds banner hidden");
        }
    }

    public sealed class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            // The ad loads at once and OnAdLoaded is raised within this call. A real interstitial
            // loads over the network and may fail, which never happens here.
            _loaded = true;
            Debug.Log("GoogleMobileAds interstitial loaded " + _adUnitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            _loaded = false;
            Debug.Log("GoogleMobileAds interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            // The player closes the ad later, not within Show: reported at the start of the next frame.
            Task.Factory.StartNew(() => OnAdClosed?.Invoke(this, EventArgs.Empty), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
        }

        public void Destroy()
        {
            _loaded = false;
            Debug.Log("GoogleMobileAds interstitial destroyed");
        }
    }
}
