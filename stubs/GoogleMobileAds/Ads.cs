// Stand-in for the Google Mobile Ads SDK (an ad service): every load succeeds, events are raised
// on the main thread, and showing a rewarded video raises Opening, Started, Rewarded and Closed.
// Only a test's own call (closeWithoutReward) makes a video close unrewarded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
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
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Every load succeeds a frame later, so OnAdFailedToLoad is never raised, unlike the SDK,
        /// where a load can fail for network or fill reasons.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Engine.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Show, Hide and Destroy do nothing, so no banner ever appears.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Engine.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Opening and Closed are raised at once, in the caller's own call, without waiting for a
        /// user to close the ad as the SDK does.
        /// </summary>
        public void Show()
        {
            loaded = false;
            Debug.Log("[Ads] interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;

        /// <summary>Set by a test: the next video is closed before its reward.</summary>
        public bool closeWithoutReward;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null) instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Engine.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            bool rewarded = !closeWithoutReward;
            closeWithoutReward = false;
            Engine.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                if (rewarded) OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
