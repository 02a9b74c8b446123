/*
 * Shows a promo message for another game, with that game's name as the header and one of three
 * configured texts, and opens the platform's store page when the player applies; declining does
 * nothing. Every static method goes through the instance kept in _main, so a PromoManager must
 * have woken before any of them is called. The counters and flags live in PlayerPrefs and so
 * persist across sessions.
 */
using UnityEngine;

/// <summary>
/// Promotes another game through MESSAGE: at start, as a banner, or as a motivated message.
/// Accepting opens its store page. The counters are kept in PlayerPrefs.
/// </summary>
public class PromoManager : MonoBehaviour
{
    private static PromoManager _main;

    [SerializeField] private string gameName;
    [SerializeField] private string urlAndroid;
    [SerializeField] private string urlIOS;
    [SerializeField] private string textStart;
    [SerializeField] private string textBanner;
    [SerializeField] private string textMotivated;

    void Awake()
    {
        // Only the first instance is kept; a later duplicate removes just this component, not its
        // GameObject.
        if (!_main) _main = this;
        else Destroy(this);
    }

    public static int GamesCount
    {
        // A missing key reads as 0, so the count starts at 0 and both flags start false.
        get { return PlayerPrefs.GetInt("promo_games"); }
        set { PlayerPrefs.SetInt("promo_games", value); }
    }

    public static bool InstallPressed
    {
        get { return PlayerPrefs.GetInt("promo_install") == 1; }
        set { PlayerPrefs.SetInt("promo_install", value ? 1 : 0); }
    }

    public static bool LaunchPressed
    {
        get { return PlayerPrefs.GetInt("promo_launch") == 1; }
        set { PlayerPrefs.SetInt("promo_launch", value ? 1 : 0); }
    }

    public static void StartShow()
    {
        Show(_main.textStart);
    }

    public static void BannerShow()
    {
        Show(_main.textBanner);
    }

    public static void MotivatedMesssageShow()
    {
        Show(_main.textMotivated);
    }

    private static void Show(string text)
    {
        MESSAGE.Show(new MESSAGE.MessageContainer()
        {
            textHeader = _main.gameName,
            textMessage = text,
            actionApply = Install,
            actionDecline = () => { }
        });
    }

    private static void Install()
    {
        // Every platform other than iPhone gets the Android URL.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? _main.urlIOS : _main.urlAndroid);
        InstallPressed = true;
    }
}
