/*
 * Tests showroom car and arena selection, turntable rotation, in-app purchases, ad banners and
 * rewarded video, analytics and the rating prompt. Most tests boot the game with GameTest.Start
 * and drive menu objects by name or through their public members. StoreHost sets product prices
 * and payment outcomes. FirebaseAnalytics.Logged and the EngineHost lists record what the game
 * sent, logged or opened. Private state is reached with Get and Set by field name.
 */
using System.Linq;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using JalleLix.GoogleFirebase;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShowroomTests : GameTest
{
    /// <summary>
    /// The next car (Bus, index 1) finishes loading within the click's frames and replaces the old
    /// car, leaving one controller. It is scaled to 0.75 and frozen in X and Z position, with
    /// rotation frozen on at least one jointed body. Its flares are set to 0.5 brightness. Arena
    /// selection wraps in both directions between indices 0 and 1.
    /// </summary>
    [Fact]
    public void NextAndPreviousCarLoadScaleLockAndKeepTheCar_ArenasWrap()
    {
        Start();
        Click("btnCarNext");
        Assert.False(UIMenuManager.main.Get<GameObject>("loadingCar").activeSelf);
        var bus = ChangeItem.CarTransform;
        Assert.Equal("Bus(Clone)", bus.name);
        Assert.Equal(0.75f, bus.localScale.x);
        Assert.Single(Object.FindObjectsOfType<RCCCarControllerV2>());
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, bus.GetComponent<Rigidbody>().constraints);
        Assert.Contains(bus.GetComponent<RCCCarControllerV2>().hjRbs, r => r.constraints.HasFlag(RigidbodyConstraints.FreezeRotation));
        Assert.Equal(0.5f, bus.GetComponent<FlaresManager>().listFalyers[0].brightness);
        Assert.True(bus.GetComponent<FlaresManager>().panelFlares.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("selectcar"));
        Assert.Equal("Bus", Text("textCar"));

        // From index 1, two steps back go 1 to 0 and then wrap to 3, the car labelled NEW.
        Click("btnCarPrevious"); Click("btnCarPrevious");
        Assert.Equal("NEW", Text("textCar"));
        Assert.Equal(3, PlayerPrefs.GetInt("selectcar"));

        Click("btnArenaPrevious");
        Assert.Equal("Snow", Text("textArena"));
        Assert.Equal(1, PlayerPrefs.GetInt("gamearena"));
        Click("btnArenaNext");
        Assert.Equal("Desert", Text("textArena"));
        Assert.Equal(0, PlayerPrefs.GetInt("gamearena"));
    }

    /// <summary>
    /// A second CarPlus while the loading indicator is up does not advance the choice: three frames
    /// later the car is Bus, not the one after it. With the load type set to RESOURCES, the next
    /// car still arrives after its asset bundle is unloaded, scaled to 0.75.
    /// </summary>
    [Fact]
    public void ASecondPressWhileACarLoadsIsIgnored_ResourcesServeWhenSetSo()
    {
        Start();
        ASSETBUNDLES.main.Set("loadType", ASSETBUNDLES.LOADTYPE.RESOURCES);
        ChangeItem.main.CarPlus();
        Assert.True(UIMenuManager.main.Get<GameObject>("loadingCar").activeSelf);
        ChangeItem.main.CarPlus();
        EngineHost.Frames(3);
        Assert.Equal("Bus", Text("textCar"));
        Assert.Single(Object.FindObjectsOfType<RCCCarControllerV2>());
        ASSETBUNDLES.UnloadBundle(ASSETBUNDLES.KeyCars, true);
        ChangeItem.main.CarPlus();
        EngineHost.Frames(3);
        Assert.Equal("Christmas Truck(Clone)", ChangeItem.CarTransform.name);
        Assert.Equal(0.75f, ChangeItem.CarTransform.localScale.y);
    }

    /// <summary>
    /// Mathf.Repeat keeps the expected yaw in 0 to 360, so a start of 355 plus a 10 degree turn
    /// compares as 5. Comparisons use two decimal places.
    /// </summary>
    [Fact]
    public void TouchRotateFollowsMouseAndOneFingerAndTurnsByItself()
    {
        Start();
        var rotate = TouchRotate.main;
        var car = ChangeItem.CarTransform;
        float Yaw() => car.localEulerAngles.y;

        float before = Yaw();
        EngineHost.Frames(10);
        // Untouched, the car turns AutoSpeed per frame, and the platform's yaw matches the car's.
        Assert.Equal(Mathf.Repeat(before + 10 * rotate.AutoSpeed, 360), Yaw(), 2);
        Assert.Equal(Yaw(), rotate.platform.eulerAngles.y, 2);

        rotate.type = TouchRotate.RotationType.MOUSE;
        EngineHost.Mouse(new Vector3(100, 100), true); EngineHost.Frames(1);
        before = Yaw();
        EngineHost.Mouse(new Vector3(110, 100), true); EngineHost.Frames(1);
        // Moving the mouse +10 px in x turns the car by minus 10 × TouchSpeed. A touch delta of
        // -20 px below turns it by plus 20 × TouchSpeed. Rotation runs opposite to pointer x
        // motion in both modes.
        Assert.Equal(Mathf.Repeat(before - 10 * rotate.TouchSpeed, 360), Yaw(), 2);
        EngineHost.Mouse(new Vector3(110, 100), false);

        rotate.type = TouchRotate.RotationType.TOUCH;
        EngineHost.Touches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-20, 0) });
        before = Yaw(); EngineHost.Frames(1);
        Assert.Equal(Mathf.Repeat(before + 20 * rotate.TouchSpeed, 360), Yaw(), 2);
        // A stationary touch holds the car still: three frames leave the yaw unchanged, with no
        // automatic turning.
        EngineHost.Touches(new Touch { phase = TouchPhase.Stationary });
        before = Yaw(); EngineHost.Frames(3);
        Assert.Equal(before, Yaw(), 3);
    }
}

public class MarketTests : GameTest
{
    /// <summary>
    /// Read from PlayerPrefs on each access, so it reflects a purchase immediately.
    /// </summary>
    static int Money => PlayerPrefs.GetInt("money");

    /// <summary>
    /// On Android the store's localized price replaces the one shown, coins_50000 keeps its $4.99
    /// label, and no restore button exists. An unpaid purchase leaves 1000 and logs the decline. A
    /// paid one adds 5000 (1000 to 6000) and is logged to analytics. Closing refreshes the menu
    /// money. Buying no_ads stores noads=1, removes its button and hides a banner already shown.
    /// </summary>
    [Fact]
    public void OpenBuyUnpaidThenPaidCoinsAndNoAdsThenClose()
    {
        Application.platform = RuntimePlatform.Android;
        StoreHost.SetPrice("coins_5000", "0,99 €");
        Start();
        Click("btnShop");
        Assert.False(UIMenuManager.main.Get<GameObject>("panelMenu").activeSelf);
        Assert.Equal("0,99 €", UI_MARKET.main.Content["coins_5000"].Price);
        Assert.Equal("$4.99", UI_MARKET.main.Content["coins_50000"].Price);
        Assert.False(EngineHost.FindButton("btnRestore"));

        Click("Buy_coins_5000");
        Assert.Equal(1000, Money);
        Assert.Contains(EngineHost.Logs, l => l.Contains("Purchase failed: PaymentDeclined"));

        StoreHost.SetPaid("coins_5000");
        Click("Buy_coins_5000");
        Assert.Equal(6000, Money);
        Assert.Contains("purchases coins_5000=1", FirebaseAnalytics.Logged);

        Click("btnClose");
        Assert.True(UIMenuManager.main.Get<GameObject>("panelMenu").activeSelf);
        Assert.Equal("6000", Text("textMoney"));

        AdmobAd.banner.Show();
        StoreHost.SetPaid("no_ads");
        Click("btnShop");
        Click("Buy_no_ads");
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        Assert.False(EngineHost.FindButton("Buy_no_ads"));
        Assert.False(AdmobAd.banner.Get<BannerView>("view").IsShown);
        Assert.Contains("purchases no_ads=1", FirebaseAnalytics.Logged);
    }

    /// <summary>
    /// On iOS a press that ends a drag buys nothing. After a fresh pointer-down the same press buys
    /// 5000 coins. An unknown product ID changes nothing. The restore button exists and its result
    /// is logged.
    /// </summary>
    [Fact]
    public void ADragReleaseAndAnUnknownProductBuyNothing_RestoreOnIOS()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        StoreHost.SetPaid("coins_5000");
        Start();
        Click("btnShop");
        var buy = EngineHost.FindButton("Buy_coins_5000");
        EngineHost.Drag(buy.gameObject, Vector2.zero);
        Click("Buy_coins_5000");
        Assert.Equal(1000, Money);
        EngineHost.PointerDown(buy.gameObject, Vector2.zero);
        Click("Buy_coins_5000");
        Assert.Equal(6000, Money);

        UI_MARKET.main.BuyProductID("coins_unknown");
        Assert.Equal(6000, Money);

        Assert.True(Click("btnRestore"));
        Assert.Contains(EngineHost.Logs, l => l.StartsWith("RestorePurchases continuing: True"));
    }
}

public class AdsTests : GameTest
{
    /// <summary>
    /// With the non-personalized choice saved as 1, the banner shown on pause sends npa "1". It is
    /// anchored at the top, and the content shrinks by the banner's height. Continue hides the
    /// banner and collapses the space to zero. Bottom placement anchors at (0, 0), and personalized
    /// ads omit npa.
    /// </summary>
    [Fact]
    public void BannerShownWhilePausedReservesSpaceAndRequestsFollowConsent()
    {
        PlayerPrefs.SetInt("AdmobNonePersonalizedAds", 1);
        Start();
        Click("btnStart");
        EngineHost.Seconds(6);
        Click("buttPause");
        var view = AdmobAd.banner.Get<BannerView>("view");
        Assert.True(view.IsShown);
        Assert.Equal("1", view.LastRequest.Extras["npa"]);
        var space = AdmobBannerSpace.main;
        var bannerRect = space.GetComponent<RectTransform>();
        Assert.True(bannerRect.sizeDelta.y > 0);
        Assert.Equal(new Vector2(0, 1), bannerRect.anchorMin);
        Assert.Equal(-bannerRect.sizeDelta.y, space.CONTENT.sizeDelta.y, 3);
        Click("btnContinue");
        Assert.False(view.IsShown);
        Assert.Equal(0, bannerRect.sizeDelta.y);

        AdmobSettings.Instance.bannerPosition = AdPosition.Bottom;
        AdmobAd.PersonilizedAds(true);
        AdmobAd.banner.Show();
        Assert.Equal(new Vector2(0, 0), bannerRect.anchorMin);
        Assert.False(view.LastRequest.Extras.ContainsKey("npa"));
        float landscape = bannerRect.sizeDelta.y;
        EngineHost.ScreenSize(1080, 1920);
        // Switching from landscape to 1080×1920 scales the reserved height by 1920/1080. For
        // example, a 100 unit landscape banner becomes about 177.78 units.
        Assert.Equal(landscape * 1920 / 1080, bannerRect.sizeDelta.y, 2);
        Assert.Equal(-bannerRect.sizeDelta.y, space.CONTENT.sizeDelta.y, 3);
    }

    /// <summary>
    /// Show creates no BannerView when noads is 1 or the version is PAID. A loaded rewarded video
    /// pays exactly once per Show and is loaded again afterwards.
    /// </summary>
    [Fact]
    public void NoBannerWithNoAdsOrPaid_RewardedVideoPays_SettingsModes()
    {
        Start();
        PlayerPrefs.SetInt("noads", 1);
        AdmobAd.banner.Show();
        Assert.Null(AdmobAd.banner.Get<BannerView>("view"));
        PlayerPrefs.SetInt("noads", 0);
        Object.FindObjectOfType<VersionController>().Set("version", VersionController.Versions.PAID);
        AdmobAd.banner.Show();
        Assert.Null(AdmobAd.banner.Get<BannerView>("view"));

        int paid = 0;
        Assert.True(AdmobAd.rewardedVideo.IsLoaded);
        AdmobAd.rewardedVideo.Show(() => paid++);
        Assert.Equal(1, paid);
        Assert.True(AdmobAd.rewardedVideo.IsLoaded);

        var settings = AdmobSettings.Instance;
        // The default mode is TEST_RELEASE_ADS. Choosing the TEST_ADMOB_ADS default switches the
        // mode and the banner ID source. A non-debug build reports RELEASE_ADS.
        Assert.Equal(Admob.AdsMode.TEST_RELEASE_ADS, settings.AdsMode);
        settings.defaultTestAds = AdmobSettings.DefaultTestAds.TEST_ADMOB_ADS;
        Assert.Equal(Admob.AdsMode.TEST_ADMOB_ADS, settings.AdsMode);
        Assert.Equal("ca-app-pub-3940256099942544/6300978111", Admob.Source.bannerID);
        Debug.isDebugBuild = false;
        try { Assert.Equal(Admob.AdsMode.RELEASE_ADS, settings.AdsMode); }
        finally { Debug.isDebugBuild = true; }
        // In MANUAL settings mode, Test returns the manualAds value.
        settings.adsSettingsMode = AdmobSettings.AdsSettingsMode.MANUAL;
        settings.manualAds = Admob.AdsMode.RELEASE_ADS;
        Assert.Equal(Admob.AdsMode.RELEASE_ADS, settings.Test);
    }
}

public class AnalyticsTests : GameTest
{
    /// <summary>
    /// Both events appear in order as "category key=value" even though analytics reported itself
    /// uninitialized before the first call. Collection ends up enabled.
    /// </summary>
    [Fact]
    public void EventsReachFirebaseAfterItStarts()
    {
        Assert.False(JalleLix.GoogleFirebase.DS_Analytics.IsInited);
        AnalyticsAssistant.LogEvent("Game", "scores", "42");
        AnalyticsAssistant.LogEvent("Game", "games", 3);
        Assert.True(FirebaseAnalytics.CollectionEnabled);
        Assert.Equal(new[] { "Game scores=42", "Game games=3" }, FirebaseAnalytics.Logged);
    }
}

public class RatingTests : GameTest
{
    /// <summary>
    /// Builds a rating panel by hand: a 500×100 star strip, five star images and two sprites.
    /// AutoWire fills in the remaining references, and one frame lets it run its start-up.
    /// </summary>
    static StarsPointer Prompt()
    {
        var panel = Wiring.UI<RectTransform>(null, "RatePanel");
        var stars = Wiring.UI<StarsPointer>(panel, "Stars");
        stars.rectPanel = stars.GetComponent<RectTransform>();
        stars.rectPanel.sizeDelta = new Vector2(500, 100);
        stars._panelMain = panel;
        stars._stars = Enumerable.Range(0, 5).Select(i => Wiring.UI<Image>(stars.transform, "Star" + i)).ToArray();
        stars._active = new Sprite(); stars._inActive = new Sprite();
        stars.AutoWire(panel);
        EngineHost.Frames(1);
        return stars;
    }

    /// <summary>
    /// Opening the prompt sets timeScale to 0 and moves the panel under the banner canvas. A
    /// pointer at x -240 selects 1 star and x 0 selects 3, while a drag to 400 leaves 3. Rating
    /// with 3 only closes the prompt and restores timeScale to 1. Rating after a drag to 240 stores
    /// rated=1 and opens the store. Close ends the third prompt without another URL.
    /// </summary>
    [Fact]
    public void StarsFollowThePointer_HighRateOpensTheStore_LowOnlyCloses_LaterCloses()
    {
        Start();
        var stars = Prompt();
        Assert.Equal(0, Time.timeScale);
        Assert.Same(AdmobBannerSpace.main.CANVAS.transform, stars._panelMain.parent);
        Assert.Equal("RATE", stars._txtRate.text);
        EngineHost.PointerDown(stars.gameObject, new Vector2(-240, 0));
        Assert.Equal(1, stars.stars);
        EngineHost.Drag(stars.gameObject, new Vector2(0, 0));
        Assert.Equal(3, stars.stars);
        Assert.Same(stars._active, stars._stars[2].sprite);
        Assert.Same(stars._inActive, stars._stars[3].sprite);
        EngineHost.Drag(stars.gameObject, new Vector2(400, 0));
        Assert.Equal(3, stars.stars);
        EngineHost.Press(stars._buttonRate);
        EngineHost.Frames(1);
        // Unity's bool conversion is false for destroyed objects, so this checks that the prompt
        // was removed.
        Assert.False(stars);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(EngineHost.OpenedURLs);

        stars = Prompt();
        EngineHost.Drag(stars.gameObject, new Vector2(240, 0));
        EngineHost.Press(stars._buttonRate);
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
        Assert.Contains("market://details?id=" + Application.identifier, EngineHost.OpenedURLs);

        stars = Prompt();
        EngineHost.Press(stars._buttonClose);
        EngineHost.Frames(1);
        Assert.False(stars);
        Assert.Equal(1, Time.timeScale);
        Assert.Single(EngineHost.OpenedURLs);
    }
}
