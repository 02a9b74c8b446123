/*
 * Tests the game's startup, debug menu, message dialogs and localized texts. All of them run
 * through the GameTest base class. Its constructor clears static fields that would otherwise carry
 * ads, store handles and the analytics flag from one test into the next. Start can pre-answer the
 * legal prompts in PlayerPrefs and then boots the game with Program.Start. Text, Click and Scene
 * find UI objects by name and read the active scene, while EngineHost advances frames or seconds
 * so the game's reactions land before each assertion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Each test starts the game as the example does: Launcher, then the Menu.</summary>
public abstract class GameTest : EngineTest
{
    /// <summary>
    /// Reflection looks these fields up by name, including the compiler-generated backing fields of
    /// the auto-properties. If one is renamed, GetField returns null and SetValue throws, so every
    /// derived test fails in its constructor.
    /// </summary>
    protected GameTest()
    {
        // The game's own statics outlive a scene, as they would outlive one run of the player.
        foreach (var (type, field) in new[] { (typeof(AdmobAd), "<banner>k__BackingField"), (typeof(AdmobAd), "<rewardedVideo>k__BackingField"),
            (typeof(UI_MARKET), "m_StoreController"), (typeof(UI_MARKET), "m_StoreExtensionProvider") })
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(AdmobSettings).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // This flag is a bool, so it is reset to false rather than null. AnalyticsTests begins by
        // asserting that analytics reports itself as not yet initialized.
        typeof(JalleLix.GoogleFirebase.DS_Analytics).GetField("firebaseInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    /// <summary>
    /// The default writes 1 to both legal keys before booting, so tests land straight in the menu.
    /// Passing false leaves the prompts unanswered, which MessageTests uses to walk through the
    /// agreement panel.
    /// </summary>
    protected static void Start(bool confirmLegal = true)
    {
        if (confirmLegal) { PlayerPrefs.SetInt("LegalAgreement", 1); PlayerPrefs.SetInt("CheckForNonPersonalizedAds", 1); }
        Program.Start();
    }

    /// <summary>
    /// FindObjectsOfType only sees active objects. First throws if no active Text has that name,
    /// and when names repeat, whichever match comes first is read.
    /// </summary>
    protected static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
    /// <summary>
    /// Returns EngineHost's result so a test can assert that a button was found and pressed, as the
    /// iOS restore check does. Five frames then pass before the caller continues.
    /// </summary>
    protected static bool Click(string name) { bool ok = EngineHost.Click(name); EngineHost.Frames(5); return ok; }
    /// <summary>
    /// Read anew on each access, so loops can poll it while frames advance.
    /// </summary>
    protected static string Scene => SceneManager.GetActiveScene().name;
}

public class StartTests : GameTest
{
    /// <summary>
    /// On a fresh install the launcher fills one loading bar for all bundles, then opens the menu.
    /// After 1.2 more seconds the loading screen is closed and fully transparent. The menu shows
    /// 1000 money, car index 0 (the Jeep) and the Desert arena, and nothing is logged as an error.
    /// </summary>
    [Fact]
    public void LauncherLoadsBundlesWithCombinedProgressThenOpensTheMenu()
    {
        Scenes.Register();
        EngineHost.Load("Launcher");
        var widths = new HashSet<float>();
        // One frame per pass, capped at 300 frames. Each bar width goes into a set, so the later
        // Contains only needs that width to have appeared on some frame. If the cap is reached the
        // next Equal fails.
        for (int i = 0; i < 300 && Scene != "Menu"; i++) { EngineHost.Frames(1); widths.Add(LOADING.main.Get<RectTransform>("pnlLoading").sizeDelta.x); }
        Assert.Equal("Menu", Scene);
        Assert.Contains(1920 * 0.625f, widths);
        EngineHost.Seconds(1.2f);
        Assert.False(LOADING.IsOpen);
        Assert.Equal(0, LOADING.main.Get<CanvasGroup>("canvasGroup").alpha);
        Assert.Equal("1000", Text("textMoney"));
        Assert.Equal(0, PlayerPrefs.GetInt("selectcar"));
        Assert.Equal("Jeep(Clone)", ChangeItem.CarTransform.name);
        Assert.Equal("Desert", Text("textArena"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Saved money and car choice (7 and index 2) show in the menu instead of the defaults. Loading
    /// the Launcher again keeps the original CORE and LOADING objects, and only one of each is left
    /// afterwards.
    /// </summary>
    [Fact]
    public void ExistingMoneyIsKeptAndSecondSingletonsDestroyThemselves()
    {
        PlayerPrefs.SetInt("money", 7);
        PlayerPrefs.SetInt("selectcar", 2);
        Start();
        Assert.Equal("7", Text("textMoney"));
        Assert.Equal("Christmas Truck", Text("textCar"));
        // Kept before the reload so Assert.Same can prove the instances were not replaced.
        var core = CORE.main; var loading = LOADING.main;
        EngineHost.Load("Launcher");
        EngineHost.Frames(2);
        Assert.Same(core, CORE.main);
        Assert.Same(loading, LOADING.main);
        Assert.Single(Object.FindObjectsOfType<CORE>());
        Assert.Single(Object.FindObjectsOfType<LOADING>());
    }

    /// <summary>
    /// Opening Menu without the launcher sends the game to the Launcher within two frames, and
    /// after three seconds the launcher has loaded Menu. No CheckLevel object is found at either
    /// point.
    /// </summary>
    [Fact]
    public void CheckLevelSendsASceneOpenedWithoutLoadingToLauncher()
    {
        Scenes.Register();
        EngineHost.Load("Menu");
        EngineHost.Frames(2);
        Assert.Equal("Launcher", Scene);
        var check = Object.FindObjectsOfType<CheckLevel>();
        Assert.Empty(check);
        EngineHost.Seconds(3);
        Assert.Equal("Menu", Scene);
        Assert.Empty(Object.FindObjectsOfType<CheckLevel>());
    }
}

public class DebugMenuTests : GameTest
{
    /// <summary>
    /// Clicks an immediate-mode GUI entry by its label, then waits two frames for it to act.
    /// </summary>
    static void Press(string entry) { EngineHost.ClickGUI(entry); EngineHost.Frames(2); }

    /// <summary>
    /// Walks every debug entry in order. Later entries depend on the state earlier ones left, such
    /// as the store link opened before the parameter check.
    /// </summary>
    [Fact]
    public void EveryEntryDoesItsJob()
    {
        Start();
        Press("COINS");
        // The value must match in PlayerPrefs and in the menu label, so the entry also refreshes
        // the UI.
        Assert.Equal(51000, PlayerPrefs.GetInt("money"));
        Assert.Equal("51000", Text("textMoney"));

        // All three promo entries share the MONSTER TRUCKS header and differ only in message text.
        // Declining each one closes it before the next is pressed.
        foreach (var (entry, text) in new[] { ("START", "Try our new game!"), ("BANNER", "Monster trucks are here!"), ("MOTIVATED MESSAGE", "Install it and get a bonus car!") })
        {
            Press(entry);
            Assert.Equal(text, Text("txtMessage"));
            Assert.Equal("MONSTER TRUCKS", Text("txtHeader"));
            Click("btnDecline");
        }
        Press("START");
        Click("btnAccept");
        Assert.Contains("market://details?id=com.example.trucks", EngineHost.OpenedURLs);
        Assert.True(PromoManager.InstallPressed);

        // Set directly so the logged line from the check entry has a known count to match.
        PromoManager.GamesCount = 4;
        Press("parameters check");
        Assert.Contains(EngineHost.Logs, l => l.Contains("Games: 4") && l.Contains("InstallPressed: True"));
        Press("parameters reset");
        Assert.Equal(0, PromoManager.GamesCount);
        Assert.False(PromoManager.InstallPressed);

        // Both entries delete keys rather than writing zero, which is why HasKey is what gets
        // checked.
        Press("legal reset");
        Assert.False(PlayerPrefs.HasKey("LegalAgreement"));
        Assert.False(PlayerPrefs.HasKey("CheckForNonPersonalizedAds"));
        Press("RESET");
        Assert.False(PlayerPrefs.HasKey("money"));
    }
}

public class MessageTests : GameTest
{
    /// <summary>
    /// The first legal page has no decline button, and no banner exists until the pages are
    /// answered. Declining the second (consent) page closes the panel, stores agreement and the
    /// non-personalized choice as 1, and creates the banner. A later Menu load does not reopen the
    /// panel.
    /// </summary>
    [Fact]
    public void LegalAgreementThenConsentAreKeptAndNotAskedAgain()
    {
        Start(confirmLegal: false);
        Assert.Equal("READY TO PLAY?", Text("txtLegalHeader"));
        Assert.False(MESSAGE.main.Get<Button>("btnLegalDecline").gameObject.activeSelf);
        Click("btnTermsOfUse");
        Assert.Contains("https://example.com/terms", EngineHost.OpenedURLs);
        Assert.Null(AdmobAd.banner);
        Click("btnLegalAccept");
        Assert.Equal("IMPROVE YOUR EXPIRIENCE", Text("txtLegalHeader"));
        Click("btnLegalDecline");
        Assert.False(MESSAGE.main.Get<GameObject>("pnlLegal").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LegalAgreement"));
        Assert.Equal(1, PlayerPrefs.GetInt("AdmobNonePersonalizedAds"));
        Assert.NotNull(AdmobAd.banner);

        LOADING.LoadScene("Menu");
        EngineHost.Seconds(3);
        Assert.False(MESSAGE.main.Get<GameObject>("pnlLegal").activeSelf);
    }

    /// <summary>
    /// Covers dialog buttons and callbacks, the Escape quit toggle, and the new-version lock.
    /// </summary>
    [Fact]
    public void DialogsAcceptDeclineExitToggleAndTheUpdateLock()
    {
        Start();
        bool applied = false, declined = false;
        // With only actionApply set, the default header is shown and the decline button stays
        // hidden.
        MESSAGE.Show(new MESSAGE.MessageContainer { textMessage = "Sure?", actionApply = () => applied = true });
        Assert.Equal("MESSAGE", Text("txtHeader"));
        Assert.False(MESSAGE.main.Get<Button>("btnDecline").gameObject.activeSelf);
        Click("btnAccept");
        Assert.True(applied);
        MESSAGE.Show(new MESSAGE.MessageContainer { textMessage = "Sure?", actionApply = () => { }, actionDecline = () => declined = true });
        Click("btnDecline");
        Assert.True(declined);
        Assert.False(MESSAGE.main.Get<GameObject>("pnlMain").activeSelf);

        // The first Escape opens the quit question and the second closes it. A third reopens it so
        // that accepting calls quit exactly once.
        EngineHost.Key(KeyCode.Escape); EngineHost.Frames(1);
        Assert.Equal("Close the game?", Text("txtMessage"));
        EngineHost.Key(KeyCode.Escape); EngineHost.Frames(1);
        Assert.False(MESSAGE.main.Get<GameObject>("pnlMain").activeSelf);
        EngineHost.Key(KeyCode.Escape); EngineHost.Frames(1);
        Click("btnAccept");
        Assert.Equal(1, EngineHost.QuitCalls);

        // After NewVersionAvailable, another Show and a Hide leave the new-version dialog in
        // place. Accepting it opens the store page while the panel stays open.
        MESSAGE.NewVersionAvailable();
        MESSAGE.Show(new MESSAGE.MessageContainer { textMessage = "other" });
        MESSAGE.Hide();
        Assert.Equal("New version", Text("txtHeader"));
        Click("btnAccept");
        Assert.True(MESSAGE.main.Get<GameObject>("pnlMain").activeSelf);
        Assert.Contains("market://details?id=" + Application.identifier, EngineHost.OpenedURLs);
    }
}

public class LocalizationTests : GameTest
{
    /// <summary>
    /// After starting a match and waiting two seconds in Game, the labels and the script constant
    /// read the English source texts.
    /// </summary>
    [Fact]
    public void GameTextsComeFromTheLanguageSource()
    {
        Start();
        Click("btnStart");
        EngineHost.Seconds(2);
        Assert.Equal("Game", Scene);
        Assert.Equal("CONTINUE", UIManager.main.Get<Text>("textContinue").text);
        Assert.Equal("SLOW MOTION", UIManager.main.Get<Text>("textSlowMotion").text);
        Assert.Equal("SPECTATE", UIManager.main.Get<Text>("textFinishSpectate").text);
        Assert.Equal("FIGHT!", I2.Loc.ScriptLocalization.fight);
    }
}
