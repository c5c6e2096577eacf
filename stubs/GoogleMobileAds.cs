// Stand-in for the ad service (GoogleMobileAds.Api): the types src/ lacks, a banner and an
// interstitial. Loading marks an ad loaded and raises OnAdLoaded; Show and Hide print what would
// appear. No ad is fetched.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        readonly string position;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>The position is the game's AdPosition.</summary>
        public BannerView(string adUnitId, AdSize adSize, Enum position) { this.position = position.ToString(); }
        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { Console.WriteLine("[ads] banner shown at " + position); }
        public void Hide() { Console.WriteLine("[ads] banner hidden"); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (loaded) Console.WriteLine("[ads] interstitial shown");
        }
        public void Destroy() { loaded = false; }
    }
}
