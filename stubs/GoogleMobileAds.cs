// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): no network and nothing drawn.
// A request loads at once (OnAdLoaded of the rewarded video raised inside LoadAd); a full-screen ad shown
// is closed at once (a rewarded video after paying out its reward). ShownCount and IsShowing let the
// start's `show` watch the ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        /// <summary>Forgets the shared instance and its handlers (between tests).</summary>
        public static void Reset() { instance = null; }

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Plays a loaded video to its end: OnAdRewarded, then OnAdClosed. Not loaded: nothing.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;
        /// <summary>Interstitials shown since the start (or the last reset by a test).</summary>
        public static int ShownCount;
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            loaded = true;
        }

        public bool IsLoaded() => loaded && !destroyed;

        /// <summary>Shows a loaded ad once (it must be loaded again), closed at once.</summary>
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            ShownCount++;
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        bool loaded;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        /// <summary>On screen: loaded and not hidden. A loaded banner shows until Hide.</summary>
        public bool IsShowing { get; private set; }

        public void LoadAd(AdRequest request)
        {
            loaded = IsShowing = true;
        }

        public void Show() { IsShowing = loaded; }
        public void Hide() { IsShowing = false; }
    }
}
