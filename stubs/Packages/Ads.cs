// Stand-in for Google Mobile Ads (an ad service; plain stand-in): a banner view that loads, shows
// and hides, and a rewarded ad that loads at once and pays its reward when shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Imitates Google Mobile Ads banners and rewarded ads; a rewarded ad here counts as loaded as
    /// soon as LoadAd is called and pays a reward of 1 on Show, whereas the real SDK loads over the
    /// network and pays only once the user has earned it.
    /// </summary>
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public AdRequest Build() => request;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        public string AdUnitId { get; }
        public AdRequest LastRequest { get; private set; }
        public bool IsShown { get; private set; }
        public BannerView(string adUnitId, AdSize size, AdPosition position) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { LastRequest = request; IsShown = true; }
        public void Show() => IsShown = true;
        public void Hide() => IsShown = false;
    }

    public class RewardedAd
    {
        public string AdUnitId { get; }
        public AdRequest LastRequest { get; private set; }
        bool loaded;
        public event EventHandler<Reward> OnUserEarnedReward;
        public RewardedAd(string adUnitId) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { LastRequest = request; loaded = true; }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnUserEarnedReward?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
        }
    }
}
