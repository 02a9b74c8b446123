using GoogleMobileAds.Api;
using JalleLix.GoogleFirebase;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's ads: a banner and a rewarded video, started once the legal agreement is confirmed.
/// </summary>
public static class AdmobAd
{
    public static Admob.Banner banner { get; private set; }
    public static RewardedVideo rewardedVideo { get; private set; }

    public static void CheckAutoInit()
    {
        if (banner != null || !MESSAGE.IsLegalAgreementConfirmed)
            return;

        banner = new Admob.Banner();
        rewardedVideo = new RewardedVideo();
    }

    /// <summary>
    /// Stores the consent choice; every later request follows it.
    /// </summary>
    public static void PersonilizedAds(bool personalized)
    {
        PlayerPrefs.SetInt("AdmobNonePersonalizedAds", personalized ? 0 : 1);
        PlayerPrefs.SetInt("CheckForNonPersonalizedAds", 1);
        CheckAutoInit();
    }

    public class RewardedVideo
    {
        private RewardedAd ad;
        private UnityAction onReward;

        public RewardedVideo()
        {
            Load();
        }

        public bool IsLoaded
        {
            get { return ad.IsLoaded(); }
        }

        public void Show(UnityAction onReward)
        {
            this.onReward = onReward;
            ad.Show();
        }

        private void Load()
        {
            ad = new RewardedAd(Admob.Source.rewardedVideoID);
            ad.OnUserEarnedReward += (sender, reward) =>
            {
                if (onReward != null) onReward();
                Load();
            };
            ad.LoadAd(Admob.Request());
        }
    }
}
