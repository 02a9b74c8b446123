/*
 * Reserves screen space for an AdMob banner inside a Unity UI canvas. This object's RectTransform
 * becomes a strip at the top or bottom edge, CONTENT is shortened by the same height, and every
 * rect in listBG is stretched into that strip. One instance is kept in a static field, and the
 * static SetBannerSpace calls are routed to it. BannerSpace computes the strip height h first, and
 * ShowBanner and OptimizeBG then read it, so they must run in that order. A change of screen
 * orientation reapplies the last active flag.
 */
using JalleLix.GoogleFirebase;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AdmobBannerSpace : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static SetBannerSpace calls do nothing while it is null.
    /// </summary>
    static AdmobBannerSpace _main;
    RectTransform BANNER;
    public RectTransform CONTENT;
    public CanvasScaler CANVAS;
    [Range(0, 100)] public int reserveDistance;
    public RectTransform[] listBG;

    bool isActiveBanner;

    public static AdmobBannerSpace main
    {
        get { return _main; }
    }

    private void OnEnable()
    {
        print(gameObject.name + " enabled");
    }

    private void OnDisable()
    {
        print(gameObject.name + " disabled");
    }

    private void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else if (_main != this)
        {
            // Removes only this component, so the duplicate GameObject and its Image stay in the
            // scene.
            Destroy(this);
        }

        if (!CANVAS)
        {
            CANVAS = GetComponentInParent<CanvasScaler>();
        }

        if (!BANNER)
        {
            BANNER = GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Converts screen pixels to canvas reference units. For example, a reference width of 1080 on
    /// a 2160-pixel screen gives 0.5.
    /// </summary>
    public float keyWidth { get { return CANVAS.referenceResolution.x / Screen.currentResolution.width; } }
    public float keyHeigth { get { return CANVAS.referenceResolution.y / Screen.currentResolution.height; } }

    float h;
    float _h;
    bool lastLandscape;
    
    public static void SetBannerSpace(bool isActive)
    {
        if (main)
        {
            main.BannerSpace(isActive);
        }
    }

    /// <summary>
    /// Reapplies the last flag passed to BannerSpace, which is false until a flag has been set.
    /// </summary>
    public static void SetBannerSpace()
    {
        if (main)
        {
            main.BannerSpace(main.isActiveBanner);
        }
    }

    void BannerSpace(bool isActive)
    {
        isActiveBanner = isActive;

        float keyX = keyWidth;
        float keyY = keyHeigth;
        // Blends the two ratios by the scaler's match factor: 0 uses only the width ratio, 1 only
        // the height ratio, and 0.5 averages them.
        float key = keyX * (1 - CANVAS.matchWidthOrHeight) + keyY * CANVAS.matchWidthOrHeight;

        // Treats 160 dpi as one pixel per dp, so banner heights given in dp can be turned into
        // pixels.
        var densityScale = Screen.dpi / 160f;
        // A smart banner's height follows the screen height in dp: up to 400 gives 32, up to 720
        // gives 50, and anything taller gives 90. At 320 dpi the scale is 2, so a 1920-pixel
        // screen exceeds 1440 and gets 90.
        _h = Admob.settings.BannerSize == AdSize.SmartBanner ?
             (Screen.height <= 400 *  densityScale ? 32 :
              Screen.height > 400 * densityScale && Screen.height <= 720 * densityScale ? 50 : 90)
             : Admob.settings.BannerSize.Height;
        // With _h 50, scale 2, reserveDistance 10 and key 0.5, h is 50·2·1.1·0.5 = 55 canvas
        // units. When inactive, h is 0 and the content takes back the strip.
        h = isActive ? _h * densityScale * (1 + reserveDistance / 100f) * key : 0;

        if (CONTENT)
        {
            switch (Admob.settings.BannerPosition)
            {
                case AdPosition.Top:
                    CONTENT.localPosition = new Vector2(0, -h / 2);
                    CONTENT.anchoredPosition = new Vector2(0, -h / 2);
                    CONTENT.sizeDelta = new Vector2(0, -h);
                    break;
                case AdPosition.Bottom:
                    CONTENT.localPosition = new Vector2(0, h / 2);
                    CONTENT.anchoredPosition = new Vector2(0, h / 2);
                    CONTENT.sizeDelta = new Vector2(0, -h);
                    break;
            }
        }

        ShowBanner(isActive);
        OptimizeBG(isActive);
    }

    void ShowBanner(bool isActive)
    {
        // The placeholder Image is visible in every mode except RELEASE_ADS.
        BANNER.GetComponent<Image>().enabled = !(Admob.settings.Test == Admob.AdsMode.RELEASE_ADS);

        switch (Admob.settings.BannerPosition)
        {
            case AdPosition.Top:
                BANNER.anchorMin = new Vector2(0f, 1f);
                BANNER.anchorMax = new Vector2(1f, 1f);
                BANNER.anchoredPosition = new Vector2(0f, 0f);
                BANNER.sizeDelta = new Vector2(0f, h);
                BANNER.pivot = new Vector2(0.5f, 1f);
                break;
            case AdPosition.Bottom:
                BANNER.anchorMin = new Vector2(0f, 0f);
                BANNER.anchorMax = new Vector2(1f, 0f);
                BANNER.anchoredPosition = new Vector2(0f, 0f);
                BANNER.sizeDelta = new Vector2(0f, h);
                BANNER.pivot = new Vector2(0.5f, 0f);
                break;
        }
    }

    void OptimizeBG(bool isActive)
    {
        foreach (var BG in listBG)
        {
            switch (Admob.settings.BannerPosition)
            {
                case AdPosition.Top:
                    // Each background moves half of h toward the banner and grows by h plus 10, so
                    // it extends under the strip.
                    BG.localPosition = new Vector2(0, h / 2);
                    BG.anchoredPosition = new Vector2(0, h / 2);
                    BG.sizeDelta = new Vector2(10, h + 10);
                    break;
                case AdPosition.Bottom:
                    BG.localPosition = new Vector2(0, -h / 2);
                    BG.anchoredPosition = new Vector2(0, -h / 2);
                    BG.sizeDelta = new Vector2(10, h + 10);
                    break;
            }
        }
    }

    bool screenLandscape
    {
        get
        {
            return Screen.width > Screen.height;
        }
    }

    /// <summary>
    /// Only a flip between landscape and portrait recomputes the layout. Because lastLandscape
    /// starts false, the first landscape size change triggers it.
    /// </summary>
    private void OnRectTransformDimensionsChange()
    {
        if (lastLandscape != screenLandscape)
        {
            lastLandscape = screenLandscape;

            BannerSpace(isActiveBanner);
        }
    }
}
