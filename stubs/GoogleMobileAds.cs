// Stand-in for the Google Mobile Ads SDK (AdMob) and its Mediation Test Suite: not the SDK; it loads
// and shows nothing, it logs what it is asked and raises its events. Every load succeeds at once; a
// banner is visible only between its Show and Hide; a shown interstitial closes on the next frame;
// a shown rewarded video is watched to the end and rewards on the next frame, unless a test's own
// call sets no fill or an early close.
// Log lines: "MobileAds.Initialize <appId>", "BannerView <adUnitId> (<position>) LoadAd <size>|Show|Hide",
// "InterstitialAd <adUnitId> LoadAd|Show|OnAdClosed|not loaded: nothing shown",
// "RewardBasedVideoAd <adUnitId> LoadAd|Show|OnAdRewarded|not loaded: nothing shown",
// "MediationTestSuite.Show <appId>", "MediationTestSuite <appId> OnMediationTestSuiteDismissed".
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize " + appId);
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdSize size;
        private readonly string place;

        public event EventHandler<EventArgs> OnAdLoaded;
        // The stand-in never fails to load, so this is never raised.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
            : this(adUnitId, adSize, position.ToString())
        {
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
            : this(adUnitId, adSize, x + ", " + y)
        {
        }

        private BannerView(string adUnitId, AdSize adSize, string place)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            this.place = place;
        }

        public void LoadAd(AdRequest request)
        {
            Log("LoadAd " + size);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Log("Show");
        }

        public void Hide()
        {
            Log("Hide");
        }

        private void Log(string what)
        {
            Debug.Log("BannerView " + adUnitId + " (" + place + ") " + what);
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("InterstitialAd " + adUnitId + " LoadAd");
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // The ad covers the screen until the viewer closes it, which is never within this call.
        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("InterstitialAd " + adUnitId + " not loaded: nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("InterstitialAd " + adUnitId + " Show");
            Engine.Later(() =>
            {
                Debug.Log("InterstitialAd " + adUnitId + " OnAdClosed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private static bool noFill;
        private static bool closedEarly;

        private string adUnitId;
        private bool loaded;

        public event EventHandler<Reward> OnAdRewarded;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () =>
            {
                instance = null;
                noFill = false;
                closedEarly = false;
            };
        }

        // Only a test's own call sets these: no video loads, or the viewer closes each video
        // before its end, so no reward comes.
        public static void SetTestNoFill(bool value)
        {
            noFill = value;
        }

        public static void SetTestClosedEarly(bool value)
        {
            closedEarly = value;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Debug.Log("RewardBasedVideoAd " + adUnitId + " LoadAd");
            loaded = !noFill;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Unless closed early, the viewer watches the video to the end; the reward comes after this
        // call returns.
        public void Show()
        {
            string shown = adUnitId;
            if (!loaded)
            {
                Debug.Log("RewardBasedVideoAd " + shown + " not loaded: nothing shown");
                return;
            }
            loaded = false;
            Debug.Log("RewardBasedVideoAd " + shown + " Show");
            if (closedEarly)
            {
                return;
            }
            Engine.Later(() =>
            {
                Debug.Log("RewardBasedVideoAd " + shown + " OnAdRewarded");
                OnAdRewarded?.Invoke(this, new Reward());
            });
        }
    }
}

namespace GoogleMobileAdsMediationTestSuite.Api
{
    public static class MediationTestSuite
    {
        public static event EventHandler<EventArgs> OnMediationTestSuiteDismissed;

        static MediationTestSuite()
        {
            Engine.Resetting += () => OnMediationTestSuiteDismissed = null;
        }

        // The suite stays open until the viewer dismisses it, on the next frame.
        public static void Show(string appId)
        {
            Debug.Log("MediationTestSuite.Show " + appId);
            Engine.Later(() =>
            {
                Debug.Log("MediationTestSuite " + appId + " OnMediationTestSuiteDismissed");
                OnMediationTestSuiteDismissed?.Invoke(null, EventArgs.Empty);
            });
        }
    }
}
