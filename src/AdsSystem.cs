/*
 * Wraps the GoogleMobileAd plugin in static calls that set up, show and react to banner,
 * interstitial and rewarded-video ads. InitAds runs once to copy the platform's unit IDs into the
 * plugin settings and subscribe to its events; later calls only redo the per-level startup checks.
 * Plugin callbacks drive the rest: opening an ad pauses time and audio, closing one resumes them,
 * grants any pending video reward and loads the next ad. Reward readiness is pushed into the daily
 * and regular reward UIs as videos load and open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class AdsSystem
{
	private static bool getAdReward;
	/// <summary>
	/// Set by the plugin's reward callback and read when the video closes, so a reward is only
	/// claimed if it arrived before the close.
	/// </summary>
	private static bool getVideoAdReward;
	/// <summary>
	/// Holds 1 at each index whose audio source was playing at pause time; resume relies on the
	/// source list having the same order and length.
	/// </summary>
	private static int[] sourcesIDs;

	/// <summary>
	/// Remembers whether time was already stopped before an ad paused the game, so closing the ad
	/// does not unpause it.
	/// </summary>
	private static bool isZeroTimeScale;

	private static bool IsBannerStartUp;
	private static bool IsInterstitialStartUp;

	/// <summary>
	/// One-shot request consumed by CheckInterstitialStartup on the next check that sees it set.
	/// </summary>
	public static bool ForceInterstitialOnLoadLevel;

	#region forbanner
	private static GoogleMobileAdBanner banner = null;
	#endregion

	#region Ad Events
	public static void InitAds()
	{
		// On later calls the plugin is already set up, so only the per-level banner and
		// interstitial checks and the reward UI refresh run.
		if (GoogleMobileAd.IsInited)
		{
			InitOnLevelLoadded ();
			return;
		}

		switch (VersionController.Platform) {
			case VersionController.Platforms.ANDROID:
				GoogleMobileAdSettings.Instance.Android_BannersUnitId = AdvancedAds.instance.CurrentAdID.BannerID;
				GoogleMobileAdSettings.Instance.Android_InterstisialsUnitId = AdvancedAds.instance.CurrentAdID.InterstitialID;
				GoogleMobileAdSettings.Instance.Android_RewardedVideoAdUnitId = AdvancedAds.instance.CurrentAdID.RewardedVideoID;
			break;
			case VersionController.Platforms.IOS:
				GoogleMobileAdSettings.Instance.IOS_BannersUnitId = AdvancedAds.instance.CurrentAdID.BannerID;
				GoogleMobileAdSettings.Instance.IOS_InterstisialsUnitId = AdvancedAds.instance.CurrentAdID.InterstitialID;
				GoogleMobileAdSettings.Instance.IOS_RewardedVideoAdUnitId = AdvancedAds.instance.CurrentAdID.RewardedVideoID;
			break;
		}


		GoogleMobileAd.Init();
		// Test devices are registered only in debug builds with ads enabled.
		if (VersionController.IsAdsEnabled && VersionController.instance.IsDebug) {
			
			GoogleMobileAd.AddTestDevice ( VersionController.DeviceID );
		}

		if (VersionController.IsAdsEnabled)
		{
			CreateBanner();
			CreateInterstitial();
		}
		// Rewarded video is set up even when ads are disabled, so rewards can still be earned.
		CreateRewardedVideo ();
	}

	private static void CreateBanner()
	{
		banner 		= GoogleMobileAd.CreateAdBanner ( TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER );

		banner.OnLoadedAction 		+= OnBannerLoaded;
		banner.OnOpenedAction		+= OnBannerOpened;
		banner.OnClosedAction		+= OnBannerClosed;
		banner.OnFailedLoadingAction+= OnBannerFailedLoading;
		banner.OnLeftApplicationAction += OnBannerLeftApplication;

	}

	private static void DestroyBanner()
	{
		banner.OnLoadedAction 		-= OnBannerLoaded;
		banner.OnOpenedAction		-= OnBannerOpened;
		banner.OnClosedAction		-= OnBannerClosed;
		banner.OnFailedLoadingAction-= OnBannerFailedLoading;
		banner.OnLeftApplicationAction -= OnBannerLeftApplication;

		GoogleMobileAd.DestroyBanner( banner.id );
	}

	private static void CreateInterstitial()
	{
		GoogleMobileAd.OnInterstitialLoaded 		+= OnInterstitialLoaded;
		GoogleMobileAd.OnInterstitialOpened 		+= OnInterstitialOpened;
		GoogleMobileAd.OnInterstitialClosed 		+= OnInterstitialClosed;
		GoogleMobileAd.OnInterstitialFailedLoading 	+= OnInterstitialFailedLoading;
		GoogleMobileAd.OnInterstitialLeftApplication+= OnInterstitialLeftApplication;

		GoogleMobileAd.LoadInterstitialAd();
	}

	private static void CreateRewardedVideo()
	{
		GoogleMobileAd.OnRewarded 			 += OnRewarded;
		GoogleMobileAd.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
		GoogleMobileAd.OnRewardedVideoStarted+= OnRewardedVideoStarted;
		GoogleMobileAd.OnRewardedVideoAdOpened += OnRewardedVideoAdOpened;
		GoogleMobileAd.OnRewardedVideoAdClosed += OnRewardedVideoClosed;
		GoogleMobileAd.OnRewardedVideoAdFailedToLoad += OnRewardedVideoAdFailedToLoad;
		GoogleMobileAd.OnRewardedVideoAdLeftApplication += OnRewardedVideoAdLeftApplication;

		GoogleMobileAd.LoadRewardedVideo ();
	}

	public static void Interstitial()
	{
		if ( !VersionController.IsAdsEnabled )
		{
			return;
		}
		else
		{
			GoogleMobileAd.ShowInterstitialAd();
		}
	}

	public static void Banner(bool isActive)
	{
		if (! VersionController.IsAdsEnabled ) return;

		// Nothing happens until the banner has loaded; OnBannerLoaded re-runs the startup check,
		// which calls this again once it can take effect.
		if (banner != null && banner.IsLoaded)
		{
			if ( isActive ) 
				banner.Show();
			else            
				banner.Hide();
			
			// Tells the UI controller whether to reserve screen space for the banner.
			VersionController.instance.BanerSpace (isActive);
		}
	}

	public static void RewardedVideoAd()
	{
		GoogleMobileAd.ShowRewardedVideo ();
	}

	public static void RewardedAd()
	{
		GoogleMobileAd.ShowInterstitialAd();
	}

	private static void OnBannerLoaded(GoogleMobileAdBanner banner)
	{
		CheckBannerStartUp ();
	}

	private static void OnBannerOpened(GoogleMobileAdBanner banner)
	{
	}

	private static void OnBannerClosed(GoogleMobileAdBanner banner)
	{
		banner.Refresh();
	}

	private static void OnBannerFailedLoading(GoogleMobileAdBanner banner)
	{
		if ( VersionController.IsAdsEnabled )
		{
			// Recreating the banner starts a fresh load, so failures keep retrying while ads are
			// enabled.
			DestroyBanner();
			CreateBanner();
		}
	}

	private static void OnBannerLeftApplication(GoogleMobileAdBanner banner)
	{
		banner.Refresh();
	}

	private static void OnInterstitialLoaded()
	{
		InterstitialReady ( true );

		CheckInterstitialStartup ();
	}

	private static void OnInterstitialOpened()
	{
		InterstitialReady ( false );
		
		PauseGame ( true );
	}

	private static void OnInterstitialClosed()
	{
		GetAdReward (  );
		PauseGame ( false );
		// Loads the next interstitial right away so one is ready for the next call to
		// Interstitial.
		if ( VersionController.IsAdsEnabled ) GoogleMobileAd.LoadInterstitialAd();
	}

	private static void OnInterstitialFailedLoading( int AdID  )
	{
		GoogleMobileAd.LoadInterstitialAd();
	}

	private static void OnInterstitialLeftApplication()
	{
		GoogleMobileAd.LoadInterstitialAd();
		getAdReward = true;
	}

	private static void OnRewarded( string rewardName, int reward )
	{
		getVideoAdReward = true;
	}

	private static void OnRewardedVideoLoaded()
	{
		RewardedVideoReady ( true );
	}

	private static void OnRewardedVideoStarted()
	{}

	private static void OnRewardedVideoAdOpened()
	{
		PauseGame(true);
		RewardedVideoReady ( false );
	}

	private static void OnRewardedVideoClosed()
	{
		GetVideoAdReward ();
		PauseGame(false);
		GoogleMobileAd.LoadRewardedVideo();
	}

	private static void OnRewardedVideoAdFailedToLoad( int count )
	{
		GoogleMobileAd.LoadRewardedVideo();
	}
	
	private static void OnRewardedVideoAdLeftApplication()
	{
		GoogleMobileAd.LoadRewardedVideo();
	}
	#endregion

	public static void DisableAds()
	{
		Banner(false);
		// Stores the opt-out flag in PlayerPrefs under the key "noads".
		PlayerPrefs.SetInt("noads" , 1);
	}
	
	#region Temporary actions
	/// <summary>
	/// Calls must pair a pause with a later resume, because resume reads sourcesIDs filled in by
	/// the pause.
	/// </summary>
	private static void PauseGame(bool isPause)
	{
		List<AudioSource> audioSources = GetAllAudioSources ();

		if (isPause) 
		{
			isZeroTimeScale = Time.timeScale == 0.0f;
			Time.timeScale = 0;

			sourcesIDs = new int[audioSources.Count];

			for (int i = 0; i < audioSources.Count; i++)
			{
				if (audioSources[i].isPlaying)
				{
					sourcesIDs[i] = 1;

					audioSources[i].Pause();
				}
			}
		} 
		else 
		{
			// Time resumes at 1, not at its earlier value: a scale of 0.5 before the ad becomes 1
			// afterwards, while 0 stays 0.
			Time.timeScale = isZeroTimeScale ? 0 : 1;
			isZeroTimeScale = false;

			for (int i = 0; i < audioSources.Count; i++)
			{
				if (sourcesIDs[i] == 1)
				{
					audioSources[i].Play();
				}
			}
		}
	}

	private static List<AudioSource> GetAllAudioSources()
	{
		List<AudioSource> correctSources = new List<AudioSource>();

		if (correctSources.Count == 0)
		{
			UnityEngine.Debug.LogWarning("There aren't any audiosources setted in");
		}

		return correctSources;
	}

	private static void InterstitialReady ( bool isActive )
	{
	}

	private static void RewardedVideoReady ( bool isActive )
	{
		// The count is 1 while a video is loaded and 0 once one opens, so at most one video reward
		// is offered at a time.
		RewardsDaily.instance.VideoRewardCount = isActive ? 1 : 0; 

		// The regular rewards entry at index 1 is updated only while the daily reward panel is
		// visible in the hierarchy.
		if (RewardsRegular.instance && RewardsDaily.instance.rewardPanel.activeInHierarchy)
		{ 
			RewardsRegular.instance.rewards [1].content.Activate ( isActive ? RewardRegularState.CLAIMABLE : RewardRegularState.CLAIMED );
		}
		if ( UIManager.instance )
		{ 
			UIManager.instance.videoReward.Activate ( isActive ? RewardRegularState.CLAIMABLE : RewardRegularState.CLAIMED );
		}
	}

	private static void GetAdReward()
	{
	}

	private static void GetVideoAdReward()
	{
		if (getVideoAdReward)
		{
			if ( RewardsRegular.instance )
			{ 
				RewardsRegular.instance.rewards [1].content.ClaimReward ( );
			}
			if ( UIManager.instance )
			{
				UIManager.instance.GetReward ( );
			}
		}
		// Cleared on every close, so a video closed early never carries a reward into the next
		// one.
		getVideoAdReward = false;
	}
	#endregion

	private static void InitOnLevelLoadded()
	{
		// Resetting both flags lets each new level re-run the startup checks.
		IsInterstitialStartUp = false;
		IsBannerStartUp = false;

		CheckInterstitialStartup ();
		CheckBannerStartUp ();

		InterstitialReady ( GoogleMobileAd.IsInterstitialReady );
		RewardedVideoReady ( GoogleMobileAd.IsRewardedVideoReady );
	}

	private static void CheckBannerStartUp()
	{
		if (!IsBannerStartUp)
		{
			bool alreadyStart = false;
			// The banner is shown if the active scene's build index is in adsForced and hidden
			// otherwise; for example, with adsForced {2, 5}, scene 5 shows it and scene 3 hides
			// it.
			foreach (int item in AdvancedAds.instance.adsForced) 
			{
				if ( item == SceneManager.GetActiveScene().buildIndex )
				{
					Banner ( true );
					alreadyStart = true;
				}
			}
			if (!alreadyStart) Banner ( false );
		}
	}

	private static void CheckInterstitialStartup()
	{
		if (!IsInterstitialStartUp && ForceInterstitialOnLoadLevel)
		{
			// The request is cleared and the flag set before showing, so a later load event in the
			// same level cannot show a second interstitial.
			ForceInterstitialOnLoadLevel = false;

			IsInterstitialStartUp = true;

			Interstitial ();
		}
	}
}
