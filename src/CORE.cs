/*
 * Runs one-time menu setup each time the scene named "Menu" finishes loading. The first CORE
 * instance becomes the static `main`, and the static members read their settings through it.
 * `Initialize` does nothing unless a LOADING instance exists. Otherwise it seeds first-run
 * PlayerPrefs, initialises the menu systems in a fixed order and then hides the loading overlay.
 * `Start` registers debug actions, and `AppleID` chooses between the two configured IDs based on
 * the version.
 */
using PlayerPrefs = UnityEngine.PlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CORE : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance that ran `Awake`; later duplicates destroy their GameObject, so the
    /// static members always read this one.
    /// </summary>
    private static CORE _main = null;

    [SerializeField]
    private string _appleIDFree;

    [SerializeField]
    private string _appleIDPaid;

    /// <summary>
    /// Stored under the "money" key only on the first launch, by `FirstStart`.
    /// </summary>
    [SerializeField]
    private int startMoney = 0;

    private void OnEnable ()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable ()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode)
    {
        // Only "Menu" triggers setup, and it does so on every load of that scene, not just the
        // first; other scene names are ignored.
        switch (scene.name)
        {
            case "Menu":
                Initialize();
                break;
        }
    }

    public static CORE main
    {
        get
        {
            return _main;
        }
    }

    private void Awake ()
    {
        if (!_main) {
			_main = this;
		}
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start ()
    {
        // Debug actions only: "RESET" wipes all PlayerPrefs, and "legal reset" removes the three
        // keys that the legal/consent flow and ad setup read.
        DEBUGMENU.Add("RESET", PlayerPrefs.DeleteAll);
        DEBUGMENU.Add("COINS", () =>
        {
            UIMenuManager.CurrencyTransfer(50000);
        });
        DEBUGMENU.Add("START", PromoManager.StartShow);
        DEBUGMENU.Add("BANNER", PromoManager.BannerShow);
        DEBUGMENU.Add("MOTIVATED MESSAGE", PromoManager.MotivatedMesssageShow);
        DEBUGMENU.Add("parameters check", () => Debug.Log($"" +
        $"Games: {PromoManager.GamesCount}\n" +
        $"InstallPressed: { PromoManager.InstallPressed}\n" +
        $"LaunchPressed: { PromoManager.LaunchPressed}"));
        DEBUGMENU.Add("parameters reset", () => {
            PromoManager.GamesCount = 0;
            PromoManager.InstallPressed = false;
            PromoManager.LaunchPressed = false;
        });
        DEBUGMENU.Add("legal reset", () => {
            PlayerPrefs.DeleteKey("LegalAgreement");
            PlayerPrefs.DeleteKey("AdmobNonePersonalizedAds");
            PlayerPrefs.DeleteKey("CheckForNonPersonalizedAds");
        });
    }

    public static void Initialize ()
    {
        // Without a loading overlay instance, the whole setup is skipped, including the
        // `LOADING.Hide` call at the end.
        if (!LOADING.main)
        {
            return;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;
            // Runs before the menu initialisers, so the default "money" and "selectcar" values are
            // already stored when they execute.
            FirstStart();
            
            UIMenuManager.Initialize();
            ChangeItem.Initialize();
            UI_MARKET.main.Init();

            // Called last, so the overlay only starts fading out after every initialiser has
            // returned.
            LOADING.Hide();
        }
    }

    public static string AppleID
    {
        get
        {
            // Only `Versions.PAID` selects the paid ID; every other version falls through to the
            // free one. Both branches read `main`, so a CORE instance must exist.
            switch (VersionController.Version)
            {
                case VersionController.Versions.PAID:
                    return main._appleIDPaid;
            }
            return main._appleIDFree;
        }
    }

    private static void FirstStart ()
    {
        // The presence of the "money" key is the first-run marker. For example, with `startMoney`
        // 0 the key is still written, so later launches skip this block and keep the saved balance
        // and car.
        if (!PlayerPrefs.HasKey("money"))
        {
            PlayerPrefs.SetInt("money", main.startMoney);
            PlayerPrefs.SetInt("selectcar", 0);
        }
    }
}
