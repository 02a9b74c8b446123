/*
 * Plays the game through its menu buttons and checks match start, HUD, pause settings, finishing,
 * payouts and car rules. Each test class derives from MatchTest, which exposes the player's car,
 * the other cars, named UI elements, and Fight, the path from the menu into a running fight. Tests
 * interleave Click or Program.Hit calls with EngineHost.Frames or Seconds, and assertions hold
 * only after enough simulated time for the game to react. Money, analytics and PlayerPrefs values
 * are read back to check what a match wrote.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class MatchTest : GameTest
{
    /// <summary>
    /// Reads GameInit.instance on every access, so after a restart it refers to the new GameInit's
    /// player.
    /// </summary>
    protected static RCCCarControllerV2 Mine => GameInit.instance.playerController;
    /// <summary>
    /// Rebuilt on every read from all car controllers in the scene except the player's. Callers
    /// that need stable indexes copy it once first, as the finish test does.
    /// </summary>
    protected static List<RCCCarControllerV2> Bots => Object.FindObjectsOfType<RCCCarControllerV2>().Where(c => c != Mine).ToList();
    /// <summary>
    /// Fetches a UI element of type T by its field name from UIManager.main.
    /// </summary>
    protected static T UI<T>(string field) => UIManager.main.Get<T>(field);

    /// <summary>From the menu's start button to the fight.</summary>
    protected static void Fight()
    {
        Start();
        Click("btnStart");
        // Six seconds is the time the tests allow for the arena title and countdown before
        // fighting begins.
        EngineHost.Seconds(6);
    }
}

public class MatchStartTests : MatchTest
{
    /// <summary>
    /// Runs a match on the next arena and records the countdown caption frame by frame for 400
    /// frames.
    /// </summary>
    [Fact]
    public void ArenaAndCarsAreBuilt_CameraFollowsThePlayer_CountdownTurnsTargetsOn()
    {
        Start();
        Click("btnArenaNext");
        EngineHost.Click("btnStart");
        var shown = new List<string>();
        for (int i = 0; i < 400; i++)
        {
            EngineHost.Frames(1);
            var t = UI<Text>("startCountText");
            // A caption is recorded only while it is shown, non-empty and different from the last
            // recorded one. A caption held for many frames is therefore listed once, and the list
            // reads as the sequence of distinct captions.
            if (t.isActiveAndEnabled && t.text != "" && (shown.Count == 0 || shown[shown.Count - 1] != t.text)) shown.Add(t.text);
        }
        Assert.Equal(new[] { "SNOW ARENA", "3", "2", "1", "FIGHT!" }, shown);
        Assert.False(UI<Text>("startCountText").isActiveAndEnabled);
        Assert.True(GameInit.instance.IsTargetsActivated);
        Assert.False(LOADING.IsOpen);
        Assert.Equal("SNOW ARENA", GameInit.instance.arenaManager.ArenaName);
        var cars = Object.FindObjectsOfType<RCCCarControllerV2>();
        Assert.Equal(6, cars.Length);
        // Every start position must be occupied by some car at exactly that position.
        Assert.All(GameInit.instance.startPositions, p => Assert.Contains(cars, c => c.transform.position == p.transform.position));
        Assert.Equal("Jeep(Clone)", Mine.name);
        var camera = RCCCarCamera.instance;
        Assert.Same(Mine.transform, camera.playerTransform);
        Assert.Same(Mine.transform, RCCCamManager.instance.target);
        // The camera's horizontal distance from the player's car must match its distance setting
        // at one-decimal precision.
        Assert.Equal(camera.distance, (new Vector2(camera.transform.position.x, camera.transform.position.z) - new Vector2(Mine.transform.position.x, Mine.transform.position.z)).magnitude, 1);
        Assert.True(UI<Text>("carTimer").isActiveAndEnabled);
        Assert.Empty(EngineHost.Errors);
    }
}

public class HudTests : MatchTest
{
    /// <summary>
    /// Checks the 30-second hit timer's text and colour, and what a scoring hit does to scores,
    /// timer, size and popups. It also checks the health bar after a hit taken and the camera
    /// switch button.
    /// </summary>
    [Fact]
    public void TimerColoursAndGrows_HitsShowPopups_HealthBarFollows_CameraButton()
    {
        Fight();
        var timer = UI<Text>("carTimer");
        int start = timer.fontSize;
        Assert.Equal(Color.white, timer.color);
        EngineHost.Seconds(15.5f);
        // The label counts down in whole seconds: with carTimeTimer at 15.5, 30 - 15.5 = 14.5,
        // which rounds up to 15.
        Assert.Equal(Mathf.Ceil(30 - Mine.carTimeTimer).ToString(), timer.text);
        Assert.Equal(Color.yellow, timer.color);
        EngineHost.Seconds(9);
        // Past 18 seconds the colour moves from yellow to red over the remaining 12 seconds. At
        // 24.5, for example, the blend factor is 6.5 / 12, about 0.54.
        Assert.Equal(Color.Lerp(Color.yellow, Color.red, (Mine.carTimeTimer - 18) / 12f), timer.color);
        Assert.True(timer.fontSize > start);

        var bot = Bots[0];
        Program.Hit(Mine, bot, 40);
        Assert.Equal(40, Mine.playerData.player.scores);
        // A scoring hit resets the hitter's timer to near zero and brings the target's size to
        // 0.6.
        Assert.True(Mine.carTimeTimer < 0.1f);
        Assert.Equal(0.6f, bot.size, 3);
        var popup = Object.FindObjectOfType<ScoresAnimation>();
        EngineHost.Frames(1);
        Assert.Equal("+40 HIT", popup.text.text);
        Assert.Same(UI<GameObject>("animationScores").transform, popup.transform.parent);
        EngineHost.Seconds(1.2f);
        // The popup has destroyed itself within 1.2 seconds.
        Assert.False(popup);

        Program.Hit(bot, Mine, 30);
        Assert.Equal(30, bot.playerData.player.scores);
        EngineHost.Frames(1);
        // A 30-point hit taken leaves the health bar at 0.7, and no popup appears for points the
        // player did not score.
        Assert.Equal(0.7f, UIManager.main.healthBar.GetComponent<Scrollbar>().size, 3);
        Assert.Null(Object.FindObjectOfType<ScoresAnimation>());

        Click("buttCamera");
        Assert.False(RCCCarCamera.instance.gameObject.activeSelf);
        Assert.True(RCCCamManager.instance.cameras[1].activeSelf);
    }

    /// <summary>
    /// Pausing stops time, swaps the HUD for the pause menu and shows the banner. Settings changes
    /// apply at once and are saved, and continuing reverses the pause. Restarting builds a new
    /// GameInit that still shows the saved settings.
    /// </summary>
    [Fact]
    public void PauseSettingsAndRestart()
    {
        Fight();
        Click("buttPause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(UI<GameObject>("HUDUI").activeSelf);
        Assert.True(UI<GameObject>("PauseUI").activeSelf);
        Assert.Equal(RCCCarCamera.CameraPosition.GAME_PAUSED, RCCCarCamera.instance.cameraPosition);
        Assert.True(AdmobAd.banner.Get<BannerView>("view").IsShown);

        Click("btnSettings");
        UI<Slider>("DistanceSlider").value = 1;
        // Slider value 1 maps to a camera distance of 12, which is also stored under SetCamD.
        Assert.Equal(12, RCCCarCamera.instance.distance);
        Assert.Equal(12, PlayerPrefs.GetFloat("SetCamD"));
        var defaultCam = UI<Toggle>("DefaultCamToggle");
        Assert.False(defaultCam.isOn);
        // Turning DefaultCam on restores the car's own CamSetD and makes the toggle
        // non-interactable.
        defaultCam.isOn = true;
        Assert.Equal(Mine.CamSetD, RCCCarCamera.instance.distance);
        Assert.False(defaultCam.interactable);
        UI<Toggle>("SlowMotionToggle").isOn = false;
        Assert.False(RCCCarCamera.instance.enableSlowMotion);
        Assert.Equal(0, PlayerPrefs.GetInt("isSlowMotion"));
        UI<Slider>("MusicsSlider").value = 0.25f;
        UI<Slider>("SoundsSlider").value = 0.5f;
        Assert.Equal((0.25f, 0.5f), (AudioManager.VolumeMusic, AudioManager.VolumeSound));
        Assert.All(Object.FindObjectsOfType<RCCCarControllerV2>(), c => Assert.Equal(0.5f, c.engineSound.minDistance));
        Click("btnSettingsBack");

        Click("btnContinue");
        Assert.Equal(1, Time.timeScale);
        Assert.True(UI<GameObject>("HUDUI").activeSelf);
        Assert.False(UI<GameObject>("PauseUI").activeSelf);
        Assert.False(AdmobAd.banner.Get<BannerView>("view").IsShown);

        Click("buttPause");
        var before = GameInit.instance;
        Click("btnRestart");
        EngineHost.Seconds(2);
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(before, GameInit.instance);
        // The music volume and the slow-motion choice survive the restart.
        Assert.Equal(0.25f, UI<Slider>("MusicsSlider").value);
        Assert.False(UI<Toggle>("SlowMotionToggle").isOn);
    }
}

public class FinishTests : MatchTest
{
    /// <summary>
    /// One hit of 101 and four hits of 100 give 101 + 4 × 100 = 501 points, so the player ranks
    /// first. The table appears once, and the spectate button stays hidden.
    /// </summary>
    [Fact]
    public void LastCarStandingSeesTheTableOnce_RewardBoostsThePayout()
    {
        Fight();
        var bots = Bots;
        for (int i = 0; i < bots.Count; i++) Program.Hit(Mine, bots[i], i == 0 ? 101 : 100);
        EngineHost.Seconds(5);
        Assert.True(UI<GameObject>("FinishUI").activeSelf);
        Assert.False(UI<Button>("btnFinishSpectate").gameObject.activeSelf);
        var rows = UIManager.main.rankPositions;
        Assert.Equal(("1", "", "501"), (rows[0].textRank.text, rows[0].textName.text, rows[0].textScores.text));
        Assert.All(rows.Skip(1), r => Assert.Equal("0", r.textScores.text));
        // Outside battle mode, the destructions column stays hidden.
        Assert.False(rows[0].textDestructions.gameObject.activeSelf);
        Assert.Equal(1, PromoManager.GamesCount);
        Assert.Equal(new[] { "Game games=1", "Game place_1=1", "Game scores=501" }, FirebaseAnalytics.Logged);
        // A second Finish call must not count another game or log analytics again.
        UIManager.main.Finish();
        Assert.Equal(1, PromoManager.GamesCount);
        Assert.Equal(3, FirebaseAnalytics.Logged.Count);

        Click("buttonClaim");
        Assert.Equal("Earned x1.5 multiplier", Text("txtMessage"));
        Assert.False(UIManager.main.videoReward.gameObject.activeSelf);
        Click("btnFinishMenu");
        EngineHost.Seconds(3);
        Assert.Equal("Menu", Scene);
        // Claiming the reward multiplies the 501 points by 1.5, giving 751.5. Back in the menu the
        // money has grown from 1000 by 751.
        Assert.Equal(1000 + 751, PlayerPrefs.GetInt("money"));
    }

    /// <summary>
    /// Adds a seventh player named Zed, gives every player after the first 1 point, destroys the
    /// player's car and all bots but one, and switches to battle mode. After six seconds the table
    /// shows six active rows with destructions, and only the games event is logged. The spectate
    /// button hides the table and then shows it again.
    /// </summary>
    [Fact]
    public void SpectatingEndsInTheTable_SpectateToggles_BattleShowsDestructions_TableKeepsItsRows_APlayerBelowThemStillFinishes()
    {
        Fight();
        PlayersPool.instance.players.Add(new PlayerData { player = { name = "Zed" } });
        foreach (var p in PlayersPool.instance.players.Skip(1)) p.player.scores = 1;
        Mine.CarDestroy();
        EngineHost.Seconds(1);
        Assert.True(Mine.isBoom);
        foreach (var bot in Bots.Skip(1)) bot.CarDestroy();
        Game.Mode = GameMode.BATTLE;
        EngineHost.Seconds(6);
        Assert.Empty(EngineHost.Errors);
        Assert.True(UI<GameObject>("FinishUI").activeSelf);
        Assert.Equal(new[] { "Game games=1" }, FirebaseAnalytics.Logged);
        Assert.Equal(6, UIManager.main.rankPositions.Count(r => r.gameObject.activeSelf));
        Assert.True(UIManager.main.rankPositions[0].textDestructions.gameObject.activeSelf);
        Click("btnFinishSpectate");
        Assert.False(UI<GameObject>("FinishUI").activeSelf);
        Assert.True(UIManager.main.arrowsParent.activeSelf);
        Click("btnFinishSpectate");
        Assert.True(UI<GameObject>("FinishUI").activeSelf);
    }

    /// <summary>
    /// Leaving an online match pays the 10 points only one frame later, once Photon has
    /// disconnected. The menu then loads within 3 seconds.
    /// </summary>
    [Fact]
    public void OnlineThePayoutWaitsForLeavingPhoton()
    {
        Start();
        Click("QuickMatch");
        var ann = PhotonHost.Join("Ann");
        PhotonHost.Join("Bob");
        EngineHost.Frames(3);
        Mine.playerData.player.scores = 10;
        UIManager.main.ButtonMenu();
        Assert.Equal(1000, PlayerPrefs.GetInt("money"));
        EngineHost.Frames(1);
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(1010, PlayerPrefs.GetInt("money"));
        EngineHost.Seconds(3);
        Assert.Equal("Menu", Scene);
    }
}

public class CarRuleTests : MatchTest
{
    /// <summary>
    /// When the timer passes 30 seconds, the player loses one of two lives, every unhit bot is
    /// destroyed, and the finish table shows. Within 35 more seconds the last life is lost and the
    /// car explodes.
    /// </summary>
    [Fact]
    public void TheHitTimerCostsALifeAndTheLastOneTheCar()
    {
        Fight();
        Mine.playerData.player.Lives = 2;
        // Waits just past the 30-second limit from wherever the timer stands. For example, with 4
        // seconds already elapsed, this waits 26.1 seconds.
        EngineHost.Seconds(30.1f - Mine.carTimeTimer);
        Assert.Equal(1, Mine.playerData.player.Lives);
        Assert.NotEqual("Destroyed", Mine.tag);
        Assert.All(Bots, b => Assert.Equal("Destroyed", b.tag));
        Assert.True(UI<GameObject>("FinishUI").activeSelf);
        EngineHost.Seconds(35);
        Assert.Equal("Destroyed", Mine.tag);
        Assert.True(Mine.isBoom);
    }

    /// <summary>
    /// One second into the countdown, a hit scores nothing. In the fight, a collision given (0, 0,
    /// 50) scores for neither car. A hit by the bot scores 20 for the bot alone and leaves its size
    /// at 1.
    /// </summary>
    [Fact]
    public void OnlyTheFasterCarScores_NothingBeforeTheFight()
    {
        Start();
        Click("btnStart");
        EngineHost.Seconds(1);
        var bot = Bots[0];
        Program.Hit(Mine, bot, 50);
        Assert.Equal(0, Mine.playerData.player.scores);
        EngineHost.Seconds(5);
        EngineHost.Collide(Mine.GetComponent<Collider>(), bot.GetComponent<Collider>(), new Vector3(0, 0, 50));
        Assert.Equal(0, Mine.playerData.player.scores + bot.playerData.player.scores);
        Program.Hit(bot, Mine, 20);
        Assert.Equal((0, 20), (Mine.playerData.player.scores, bot.playerData.player.scores));
        Assert.Equal(1f, bot.size);
    }
}
