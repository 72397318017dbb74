// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): initialise, load, an interstitial that
// shows and closes, and a rewarded video that shows, rewards and closes. No ad is fetched; the
// events arrive on the main thread (the next frame) through UnityEngine.StandIn.MainThread.
using System;
using UnityEngine.StandIn;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Nothing to set up here.
        public static void Initialize(string appId)
        {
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

    // Never raised here: the stand-in always loads.
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdClosed;

        // Loaded on the next frame.
        public void LoadAd(AdRequest request)
        {
            MainThread.Post(() => _loaded = true);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        // Shows a loaded ad, which closes on the next frame. It must be loaded again before the
        // next show.
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            Console.WriteLine("[Ads] interstitial shown");
            MainThread.Post(() =>
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd TheInstance = new RewardBasedVideoAd();
        private bool _loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return TheInstance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            MainThread.Post(() =>
            {
                _loaded = true;
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        // Plays a loaded video to the end: opening and started, then rewarded, then
        // closed, each on its own frame. It must be loaded again before the next show.
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            Console.WriteLine("[Ads] rewarded video shown");
            MainThread.Post(() =>
            {
                Raise(OnAdOpening, EventArgs.Empty);
                Raise(OnAdStarted, EventArgs.Empty);
                MainThread.Post(() =>
                {
                    Raise(OnAdRewarded, new Reward());
                    MainThread.Post(() => Raise(OnAdClosed, EventArgs.Empty));
                });
            });
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
