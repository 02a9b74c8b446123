using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace JalleLix.GoogleFirebase
{
    /// <summary>
    /// Admob's settings and banner. Test modes use Google's sample ad units or show a placeholder
    /// under the release ones; requests are non-personalised once the player declined.
    /// </summary>
    public static class Admob
    {
        public enum AdsMode
        {
            TEST_RELEASE_ADS,
            TEST_ADMOB_ADS,
            RELEASE_ADS
        }

        /// <summary>
        /// One set of ad units.
        /// </summary>
        [Serializable]
        public class AdSource
        {
            public string bannerID;
            public string rewardedVideoID;
        }

        // Google's published sample ad units, which always serve test ads.
        private static readonly AdSource testSource = new AdSource
        {
            bannerID = "ca-app-pub-3940256099942544/6300978111",
            rewardedVideoID = "ca-app-pub-3940256099942544/5224354917"
        };

        public static AdmobSettings settings
        {
            get { return AdmobSettings.Instance; }
        }

        public static AdSource Source
        {
            get { return settings.Test == AdsMode.TEST_ADMOB_ADS || settings.adsVersion.Count == 0 ? testSource : settings.adsVersion[0]; }
        }

        public static bool IsCheckedForNonPersonalizedAds
        {
            get { return PlayerPrefs.HasKey("CheckForNonPersonalizedAds"); }
        }

        public static AdRequest Request()
        {
            var builder = new AdRequest.Builder();
            if (PlayerPrefs.GetInt("AdmobNonePersonalizedAds") == 1)
                builder.AddExtra("npa", "1");
            return builder.Build();
        }

        public class Banner
        {
            public enum BannerTypes
            {
                BANNER,
                SMART_BANNER,
                CUSTOM
            }

            private BannerView view;

            /// <summary>
            /// No banner while ads are removed or in the paid version.
            /// </summary>
            public void Show()
            {
                if (PlayerPrefs.GetInt("noads") == 1 || VersionController.Version == VersionController.Versions.PAID)
                    return;

                if (view == null)
                    view = new BannerView(Source.bannerID, settings.BannerSize, settings.BannerPosition);
                view.LoadAd(Request());
                view.Show();
                AdmobBannerSpace.SetBannerSpace(true);
            }

            public void Hide()
            {
                if (view != null)
                    view.Hide();
                AdmobBannerSpace.SetBannerSpace(false);
            }
        }
    }
}
