/*
 * Drives the in-race interface: the HUD, dashboard, pause and settings menus, the finish table and
 * the start countdown, through one scene-wide instance reached by `UIManager.main`. `Init` wires
 * every button, slider and toggle, then loads saved camera, audio and toggle choices from
 * PlayerPrefs, which fires the same handlers a player's input would. The camera sliders map 0..1
 * onto fixed ranges and write both to `RCCCarCamera` and to PlayerPrefs. `isPaused` and
 * `isFinished` decide what the shared pause/spectate button does. `boost` is raised by a rewarded
 * video and multiplies the scores credited as money on leaving for the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;
using I2.Loc;

public class UIManager : MonoBehaviour
{
    [Header("HUD")]
    [SerializeField] GameObject HUDUI;
    [SerializeField] Button buttPause;
    [SerializeField] Button buttCamera;

    [SerializeField] Button btnGaz;
    [SerializeField] Button btnBrake;
    [SerializeField] Button btnHandbrake;

    [SerializeField] Button btnLeft;
    [SerializeField] Button btnRight;

    [Header("DASHBOARD")]
    [SerializeField] GameObject DashboardUI;
    [SerializeField] GameObject radarUI;
    [SerializeField] GameObject radarCamera;
    [SerializeField] GameObject textScoresGo;
    [SerializeField] GameObject animationScores;
    [SerializeField] GameObject scoresUI;

    public GameObject arrowsParent;    

    public GameObject healthBar;
    [SerializeField] GameObject speedometr;
    [SerializeField] Text startCountText;
    [SerializeField] Text carTimer;
    /// <summary>
    /// Localized countdown word cached by `InitLanguageKeys` and shown at countdown state 4.
    /// </summary>
    string fight;

    [Header("PAUSE")]
    [SerializeField] GameObject PauseUI;
    [SerializeField] GameObject menuPauseUI;
    [SerializeField] GameObject bgMenu;
    [SerializeField] Button btnContinue;
    [SerializeField] Button btnRestart;
    [SerializeField] Button btnSettings;
    [SerializeField] Button btnMenu;

    [Header("SETTINGS")]
    [SerializeField] GameObject menuPauseSettingsUI;
    [SerializeField] Slider DistanceSlider;
    [SerializeField] Slider HeightSlider;
    [SerializeField] Slider AngleSlider;
    [SerializeField] Slider MusicsSlider;
    [SerializeField] Slider SoundsSlider;
    [SerializeField] Toggle DefaultCamToggle;
    [SerializeField] Toggle SlowMotionToggle;
    [SerializeField] Button btnSettingsBack;

    /// <summary>
    /// The three `*Cam` fields hold the last slider-chosen values. `SetCamD`, `SetCamH` and
    /// `SetCamA` hold the player car's default camera, read by `ReadCarCameraSettings`.
    /// </summary>
    float DistanceCam;
    float HeightCam;
    float AngleCam;
    float SetCamD;
    float SetCamH;
    float SetCamH1 = 0;
    float SetCamA;

    [Header("FINISH")]
    [SerializeField] GameObject FinishUI;
    [SerializeField] GameObject menuFinishUI;
    [SerializeField] Button btnFinishSpectate;
    [SerializeField] Button btnFinishRestart;
    [SerializeField] Button btnFinishMenu;
    /// <summary>
    /// Rewarded-video panel: its claim button opens the ad, and `GetReward` hides it.
    /// </summary>
    public RewardsRegularContent videoReward;

    [SerializeField] RankPosition rankHead;
    /// <summary>
    /// Rows of the finish table in rank order. Only the first min(players, rows) are shown.
    /// </summary>
    public List<RankPosition> rankPositions;

    [SerializeField] Text textFinishRank;
    [SerializeField] Text textFinishName;
    [SerializeField] Text textFinishScores;
    [SerializeField] Text textFinishSpectate;
    [SerializeField] Text textFinishRestart;
    [SerializeField] Text textFinishMenu;

    [SerializeField] Text[] scorePlaces;
    [SerializeField] Text[] playerNames;
    [SerializeField] Text[] scores;
    /// <summary>
    /// Set by the first `Finish` call and never cleared. From then on the pause button toggles the
    /// finish panel, and finish analytics are not sent again.
    /// </summary>
    bool isFinished;
    /// <summary>
    /// Multiplier on scores credited as money in `RunMenu`. It is 1 until a rewarded video raises
    /// it to 1.5.
    /// </summary>
    float boost = 1f;

    [Header("TRANSLATIONS")]
    [SerializeField] Text textScoresTitle;
    [SerializeField] Text textContinue;
    [SerializeField] Text textRestart;
    [SerializeField] Text textSettings;
    [SerializeField] Text textMenu;
    [SerializeField] Text textBack;

    [SerializeField] Text textCamPos;
    [SerializeField] Text textDistance;
    [SerializeField] Text textHeight;
    [SerializeField] Text textAngle;
    [SerializeField] Text textDefCamPos;
    [SerializeField] Text textSlowMotion;

    [SerializeField] Text textAudio;
    [SerializeField] Text textMusic;
    [SerializeField] Text textSounds;

    /// <summary>
    /// Backing field for `main`, set by the first `Awake`.
    /// </summary>
    private static UIManager _main;
    /// <summary>
    /// Flipped at the end of each non-finished `ButtonPause` call.
    /// </summary>
    bool isPaused;

    /// <summary>
    /// Editor-only helper that names each row "Rank#n" and writes its 1-based rank, so the table is
    /// numbered before any match.
    /// </summary>
    [ContextMenu("run")]
    private void run()
    {
        for (int i = 0; i < rankPositions.Count; i++)
        {
            rankPositions[i].name = "Rank#" + (i + 1);
            rankPositions[i].textRank.text = (i + 1).ToString();            
        }
    }

    public static UIManager main
    {
        get
        {
            return _main;
        }
    }
    /// <summary>
    /// A later instance destroys only this component, not its GameObject, leaving the first
    /// instance as `main`.
    /// </summary>
    void Awake()
    {
        if (!_main) { _main = this; } else { Destroy(this); }
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The camera button switches the camera view and plays the click sound.
        buttCamera.onClick.AddListener(delegate { RCCCamManager.instance.ChangeCamera();  AudioManager.PlayButton(); });

        buttPause.onClick.AddListener(ButtonPause);
        btnContinue.onClick.AddListener(ButtonPause);
        btnRestart.onClick.AddListener(ButtonRestart);
        btnSettings.onClick.AddListener(ButtonSettings);
        btnMenu.onClick.AddListener(ButtonMenu);

        // Must run before the sliders are set: it seeds any missing "SetCam*" keys with the car
        // defaults, so the reads below never get the PlayerPrefs default of 0.
        ReadCarCameraSettings();

        DistanceSlider.onValueChanged.AddListener(delegate (float x) { SliderDistance(x); });
        // Turns the saved value back into a slider fraction, (saved − min) / (max − min). A
        // distance of 8 gives (8 − 4) / (12 − 4) = 0.5. Setting `value` after the listener is
        // added invokes `SliderDistance`, which moves the camera and saves the value again.
        DistanceSlider.value = (PlayerPrefs.GetFloat("SetCamD") - SetCamD1) / (SetCamD2 - SetCamD1);
        HeightSlider.onValueChanged.AddListener(delegate (float x) { SliderHeight(x); });
        HeightSlider.value = (PlayerPrefs.GetFloat("SetCamH") - SetCamH1) / (SetCamH2 - SetCamH1);
        AngleSlider.onValueChanged.AddListener(delegate (float x) { SliderAngle(x); });
        AngleSlider.value = (PlayerPrefs.GetFloat("SetCamA") - SetCamA1) / (SetCamA2 - SetCamA1);

        MusicsSlider.onValueChanged.AddListener(delegate (float x) { SliderMusic(x); });
        MusicsSlider.value = AudioManager.VolumeMusic;
        SoundsSlider.onValueChanged.AddListener(delegate (float x) { SliderSounds(x); });
        SoundsSlider.value = AudioManager.VolumeSound;

        DefaultCamToggle.onValueChanged.AddListener(delegate (bool x) { ToggleCamEnabled(x); });
        // A missing key counts as on. If this changes `isOn`, `ToggleCamEnabled` runs at once.
        DefaultCamToggle.isOn = PlayerPrefs.HasKey("DefaultCam") ? PlayerPrefs.GetInt("DefaultCam") == 1 : true;
        SlowMotionToggle.onValueChanged.AddListener(delegate (bool x) { ToggleSlowMotion(x); });
        SlowMotionToggle.isOn = PlayerPrefs.HasKey("isSlowMotion") ? PlayerPrefs.GetInt("isSlowMotion") == 1 : true;

        btnSettingsBack.onClick.AddListener(ButtonBack);

        // The finish-screen restart button is hidden here and nothing in this class shows it
        // again. Its listener is still attached.
        btnFinishRestart.gameObject.SetActive(false);
        btnFinishRestart.onClick.AddListener(ButtonRestart);        
        btnFinishSpectate.onClick.AddListener(ButtonPause);
        btnFinishMenu.onClick.AddListener(ButtonMenu);

        videoReward.buttonClaim.onClick.AddListener(OpenReward);

        // If the ad object is null, the reward panel keeps whatever state it already had.
        // Otherwise it offers watching only when a video is already loaded.
        if (AdmobAd.rewardedVideo != null)
            videoReward.Activate(AdmobAd.rewardedVideo.IsLoaded ? RewardRegularState.WATCH : RewardRegularState.OFF);

        InitLanguageKeys();
    }

    public void StartMatch()
    {
        StartTextInit();
        // A timer of 0 or less hides the per-car timer label.
        carTimer.gameObject.SetActive(GameInit.instance.TimerSec > 0);
        carTimer.text = GameInit.instance.TimerSec.ToString();
        LOADING.Hide();
    }

    public void ButtonPause()
    {
        // After the finish, this button only switches between the finish table and the spectate
        // view with its arrows. It returns before touching pause state or playing a sound.
        if (isFinished)
        {
            if (FinishUI.activeInHierarchy)
            {
                FinishUI.SetActive(false);
                arrowsParent.SetActive(true);
            }
            else
            {
                FinishUI.SetActive(true);
                arrowsParent.SetActive(false);
            }
            return;
        }

        // Resuming restores the HUD, the radar camera, normal time and the follow camera, and
        // hides the banner. Pausing does the reverse and stops game time.
        if (isPaused)
        {
            HUDUI.SetActive(true);
            DashboardUI.SetActive(true);
            PauseUI.SetActive(false);
            radarCamera.SetActive(true);
            buttPause.gameObject.SetActive(true);
            Time.timeScale = 1;
            RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.FOLLOW_TARGET;
            arrowsParent.SetActive(true);

            if (AdmobAd.banner != null)
                AdmobAd.banner.Hide();

        }
        else
        {
            Time.timeScale = 0;
            HUDUI.SetActive(false);
            DashboardUI.SetActive(false);
            PauseUI.SetActive(true);
            radarCamera.SetActive(false);
            buttPause.gameObject.SetActive(false);
            RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.GAME_PAUSED;
            arrowsParent.SetActive(false);
            
            if (AdmobAd.banner != null)
                AdmobAd.banner.Show();
        }
        isPaused = !isPaused;

        AudioManager.PlayButton();

    }


    void OpenReward()
    {
        // `GetReward` is handed to the ad as its completion callback. Without a rewarded-video
        // object, the click only plays a sound.
        if (AdmobAd.rewardedVideo != null)
            AdmobAd.rewardedVideo.Show(GetReward);
        AudioManager.PlayButton();
    }

    public static void RewardButtonPlay()
    {
        // Does nothing when no instance has registered, such as outside the race scene.
        if (!main) return;
        main.videoReward.Activate(RewardRegularState.CLAIM);
    }

    public void GetReward()
    {
        boost = 1.5f;

        // With `boost` at 1.5, the message reads "Earned x1.5 multiplier".
        MESSAGE.Show(new MESSAGE.MessageContainer { textHeader = "Congratulations", textMessage = "Earned x" + boost + " multiplier" });

        videoReward.gameObject.SetActive(false);

        AnalyticsAssistant.LogEvent("Reward", "game_reward", 1);

    }

    public void ButtonRestart()
    {
        // Time is restored before reloading, because a restart from the pause menu happens while
        // `timeScale` is 0.
        Time.timeScale = 1;

        if (AdmobAd.banner != null)
            AdmobAd.banner.Hide();

        LOADING.LoadScene(SceneManager.GetActiveScene().name);
        AudioManager.PlayButton();

    }


    public void ButtonMenu()
    {
        // Online, the menu is loaded only once `OnDisconnectedFromPhoton` arrives. That callback
        // calls `RunMenu`, so money is credited once on either path.
        if (Game.IsOnline)
        {
            PhotonNetwork.Disconnect();
        }
        else
        {
            RunMenu();
        }
        AudioManager.PlayButton();
    }

    private void RunMenu()
    {
        Time.timeScale = 1;
        // Credits the local player's scores times `boost`, truncated toward zero. For example, 125
        // scores with a boost of 1.5 give (int)187.5 = 187.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + (int)(GameInit.instance.playerData.player.scores * boost));
        PauseUI.SetActive(false);
        if (AdmobAd.banner != null)
            AdmobAd.banner.Hide();
        LOADING.LoadScene("Menu");
    }

    void OnDisconnectedFromPhoton()
    {
        print("Disconnected From Photon");
        RunMenu();
    }

    public void ButtonSettings()
    {
        // While settings are open, the camera follows the car instead of its paused view.
        // `ButtonBack` restores the paused view and the pause menu.
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.FOLLOW_TARGET;
        menuPauseUI.SetActive(false);
        menuPauseSettingsUI.SetActive(true);
        buttPause.gameObject.SetActive(false);
        bgMenu.SetActive(false);
        AudioManager.PlayButton();
    }

    public void ButtonBack()
    {
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.GAME_PAUSED;
        menuPauseUI.SetActive(true);
        menuPauseSettingsUI.SetActive(false);
        buttPause.gameObject.SetActive(true);
        bgMenu.SetActive(true);
        AudioManager.PlayButton();
    }

    /// <summary>
    /// Slider ranges: distance 4..12, height 0..7 (minimum declared with the other camera fields),
    /// angle −3..5. Field initializers run before `Awake`, so their place in the class does not
    /// matter.
    /// </summary>
    float SetCamD1 = 4;
    float SetCamD2 = 12;
    float SetCamH2 = 7;
    float SetCamA1 = -3;
    float SetCamA2 = 5;

    public void SliderDistance(float value)
    {
        // `Mathf.Lerp` clamps its fraction to 0..1, so the distance stays within 4..12. A fraction
        // of 0.25 gives 6.
        DistanceCam = Mathf.Lerp(SetCamD1, SetCamD2, value);
        RCCCarCamera.instance.distance = DistanceCam;
        onChangeDefaultCamSettings();
        PlayerPrefs.SetFloat("SetCamD", DistanceCam);
    }

    public void SliderHeight(float value)
    {
        HeightCam = Mathf.Lerp(SetCamH1, SetCamH2, value);
        RCCCarCamera.instance.height = HeightCam;
        // Re-checks whether the camera still matches the car defaults, and may flip the
        // default-camera toggle.
        onChangeDefaultCamSettings();
        PlayerPrefs.SetFloat("SetCamH", HeightCam);
    }

    public void SliderAngle(float value)
    {
        // The angle slider drives the camera's `heightOffset`. A fraction of 0.5 gives Lerp(−3, 5,
        // 0.5) = 1.
        AngleCam = Mathf.Lerp(SetCamA1, SetCamA2, value);
        RCCCarCamera.instance.heightOffset = AngleCam;
        onChangeDefaultCamSettings();
        PlayerPrefs.SetFloat("SetCamA", AngleCam);
    }

    public void SliderMusic(float value)
    {
        AudioManager.SetMusicVolume(value);
    }

    public void SliderSounds(float value)
    {
        AudioManager.SetSoundVolume(value);
        // The camera is notified after the sound volume changes.
        RCCCarCamera.instance.onChangeSoundVolume();
    }   

    public void ToggleCamEnabled(bool value)
    {
        // Refreshes the car defaults first. Turning the toggle on moves all three sliders to those
        // defaults, and each slider then applies its value to the camera and saves it. Turning it
        // off only records the choice and leaves the camera where it is.
        ReadCarCameraSettings();
        if (value)
        {
            DistanceSlider.value = (SetCamD - SetCamD1) / (SetCamD2 - SetCamD1);
            HeightSlider.value = (SetCamH - SetCamH1) / (SetCamH2 - SetCamH1);
            AngleSlider.value = (SetCamA - SetCamA1) / (SetCamA2 - SetCamA1);
            PlayerPrefs.SetInt("DefaultCam", 1);
        }
        else
        {
            PlayerPrefs.SetInt("DefaultCam", 0);
        }

    }

    public void ToggleSlowMotion(bool value)
    {
        // This reads the toggle itself rather than `value`, which gives the same result when
        // called from the toggle's listener.
        RCCCarCamera.instance.enableSlowMotion = SlowMotionToggle.isOn;
        PlayerPrefs.SetInt("isSlowMotion", (value ? 1 : 0));
    }

    //DashboardUI
    public void ScoresAnimation(string description, int scores, float duration)
    {
        // Spawns a floating score label that lives for `duration` seconds.
        var textScore = Instantiate(textScoresGo, Vector2.zero, Quaternion.identity);
        ScoresAnimation scoresAnimation = textScore.GetComponent<ScoresAnimation>();
        scoresAnimation.scores = scores;
        scoresAnimation.description = description;
        scoresAnimation.duration = duration;
        textScore.transform.SetParent(animationScores.transform);
        // Stacks labels 30 units apart by counting every `ScoresAnimation` in the scene, the new
        // one included. With two labels already alive, the new one sits 90 units up.
        textScore.GetComponent<RectTransform>().localPosition = new Vector2(animationScores.GetComponent<RectTransform>().localPosition.x, animationScores.GetComponent<RectTransform>().localPosition.y + 30 * FindObjectsOfType<ScoresAnimation>().Length);
        Destroy(textScore, duration);
    }

    public int startTextState = 0;
    private float startTextTime = 0f;

    /// <summary>
    /// `startTextTime` keeps the 2-second wait left by state 5, so a repeated call waits 2 seconds
    /// before state 0. On the first call, state 0 runs without a wait.
    /// </summary>
    public void StartTextInit()
    {
        startTextState = 0;
        StartCoroutine(StartTextNumerator(startTextState));
    }

    /// <summary>
    /// Each step waits for the delay chosen by the previous state, then starts the next step until
    /// state 6 has run. Real time is used, so pausing does not stall the countdown. From start to
    /// state 6 takes 0 + 2 + 1 + 1 + 1 + 1 + 2 = 8 seconds.
    /// </summary>
    IEnumerator StartTextNumerator(int state)
    {
        yield return new WaitForSecondsRealtime(startTextTime);
        StartText(state);

        startTextState++;
        if (startTextState < 7) StartCoroutine(StartTextNumerator(startTextState));
    }

    void StartText(int state)
    {
        switch (state)
        {
            case 0:
                // Group 1 with false keeps the HUD and dashboard visible but hides the radar, the
                // pause and camera buttons, the health bar and the speedometer until state 4.
                ActiveUI(1, false);
                startCountText.gameObject.SetActive(true);
                // Shows the arena name, or a fixed placeholder when there is no arena manager.
                startCountText.text = GameInit.instance.arenaManager ? GameInit.instance.arenaManager.ArenaName : "_arena_name";
                startTextTime = 2f;
                break;
            case 1:
                HUDUI.SetActive(true);
                startCountText.text = "3";
                startTextTime = 1f;
                break;
            case 2:
                startCountText.text = "2";
                startTextTime = 1f;
                break;
            case 3:
                startCountText.text = "1";
                startTextTime = 1f;
                break;
            case 4:
                ActiveUI(1, true);
                GameInit.instance.IsTargetsActivated = true;
                startCountText.text = fight;
                startTextTime = 1f;
                break;
            case 5:
                startCountText.gameObject.SetActive(false);
                startTextTime = 2f;
                break;
            default:
                // State 6 re-sets the activation already done at state 4.
                GameInit.instance.IsTargetsActivated = true;
                break;
        }
    }


    public void CountScoresTable()
    {
        List<InfoPlayer> players = new List<InfoPlayer>();
        foreach (PlayerData i in PlayersPool.instance.players)
        {
            players.Add(i.player);
        }

        // Sorted by scores, highest first. `OrderByDescending` is stable, so players with equal
        // scores keep their pool order.
        players = players.OrderByDescending(p => p.scores).ToList();


        bool isBattle = Game.Mode == GameMode.BATTLE;

        // Caps the shown rows at the table size. For example, 10 players and 8 rows show the top
        // 8.
        int countPlayers = (players.Count > rankPositions.Count) ? rankPositions.Count : players.Count;

        rankHead.textDestructions.gameObject.SetActive(isBattle);

        // Every row is hidden first, so rows left over from an earlier fill with more players do
        // not stay visible. The destructions column shows only in battle mode.
        foreach (var i in rankPositions)
        {
            i.gameObject.SetActive(false);
            i.textDestructions.gameObject.SetActive(isBattle);

        }

        for (int i = 0; i < countPlayers; i++)
        {
            rankPositions[i].gameObject.SetActive(true);
            rankPositions[i].textRank.text = (i + 1).ToString();
            rankPositions[i].textName.text = players[i].name; 
            rankPositions[i].textScores.text = players[i].scores.ToString();
        }
    }

    public void Finish()
    {
        // Can run more than once, for example when spectating and finishing again. The table and
        // panels refresh each time, but the game counter and analytics run only on the first call.
        CountScoresTable();
        HUDUI.SetActive(false);
        FinishUI.SetActive(true);

        if (!isFinished)
        {
            PromoManager.GamesCount++;
            // The local player's row is found by comparing the shown name with the saved nickname.
            // If two rows share that name, the first one wins; with no such row (more players than
            // rows) no place or scores are logged.
            var position = rankPositions.FirstOrDefault(x => x.textName.text == PlayerPrefs.GetString("nickname"))?.textRank.text;
            var scores = rankPositions.FirstOrDefault(x => x.textName.text == PlayerPrefs.GetString("nickname"))?.textScores.text;

            AnalyticsAssistant.LogEvent("Game", "games", PromoManager.GamesCount);
            if (position != null)
            {
                AnalyticsAssistant.LogEvent("Game", "place_" + position, 1);
                AnalyticsAssistant.LogEvent("Game", "scores", scores);
            }
        }

        isFinished = true;

        arrowsParent.SetActive(false);
    }

    /// <summary>
    /// Hides the spectate button, so the finish panel can no longer be toggled away through the
    /// finish screen.
    /// </summary>
    public void FinishLast()
    {
        DashboardUI.SetActive(false);
        radarUI.SetActive(false);
        buttPause.gameObject.SetActive(false);
        btnFinishSpectate.gameObject.SetActive(false);
        Finish();
    }

    public void DefineCurCarTimer(RCCCarControllerV2 target)
    {
        // Shows the remaining time rounded up. With TimerSec 60 and 12.3 seconds elapsed, this is
        // 47.7, shown as 48.
        float curCarTimer = GameInit.instance.TimerSec - target.carTimeTimer;
        carTimer.text = Mathf.Ceil(curCarTimer).ToString();
        // The color eases white to yellow over the first half and yellow to red over the second.
        // Each ramp starts 10% of the total into its half and spans 40% of the total, clamped by
        // `Color.Lerp`. With 60 seconds total and 24 elapsed, the fraction is (24 − 6) / 24 = 0.75
        // toward yellow.
        if (target.carTimeTimer < GameInit.instance.TimerSec / 2)
        {
            carTimer.color = Color.Lerp(Color.white, Color.yellow, (target.carTimeTimer - 0.1f * GameInit.instance.TimerSec) / (GameInit.instance.TimerSec / 2 * 0.8f));
        }
        else
        {
            carTimer.color = Color.Lerp(Color.yellow, Color.red, (target.carTimeTimer - GameInit.instance.TimerSec / 2 - 0.1f * GameInit.instance.TimerSec) / (GameInit.instance.TimerSec / 2 * 0.8f));
        }
        // The font grows from 20 to the label's `resizeTextMaxSize` as the elapsed fraction goes
        // from 0 to 1.
        carTimer.fontSize = (int)Mathf.Lerp(20, carTimer.resizeTextMaxSize, target.carTimeTimer / GameInit.instance.TimerSec);
    }

    public void onChangeDefaultCamSettings()
    {
        // Uses exact float equality with the car defaults. When all three match, the toggle is
        // forced on and locked, since there is nothing to reset.
        if (RCCCarCamera.instance.distance == SetCamD && RCCCarCamera.instance.height == SetCamH && RCCCarCamera.instance.heightOffset == SetCamA)
        {
            DefaultCamToggle.isOn = true;
            DefaultCamToggle.interactable = false;
        }
        else
        {
            DefaultCamToggle.isOn = false;
            DefaultCamToggle.interactable = true;
        }
    }

    /// <summary>
    /// Group 0 toggles the HUD, dashboard, radar and pause button together, and only when the
    /// dashboard's state differs. Group 1 keeps the HUD and dashboard on and toggles the driving
    /// extras. Any other group number does nothing.
    /// </summary>
    public void ActiveUI(int groupUI, bool active)
    {
        if (groupUI == 0)
        {
            if (DashboardUI.activeSelf != active)
            {
                HUDUI.SetActive(active);
                DashboardUI.SetActive(active);
                radarUI.SetActive(active);
                buttPause.gameObject.SetActive(active);
            }
        }
        if (groupUI == 1)
        {
            HUDUI.SetActive(true);
            DashboardUI.SetActive(true);
            radarUI.SetActive(active);
            buttPause.GetComponent<Image>().enabled = active;
            buttCamera.gameObject.SetActive(active);
            buttPause.gameObject.SetActive(active);
            healthBar.SetActive(active);
            speedometr.SetActive(active);
        }
    }

    public void ReadCarCameraSettings()
    {
        // The defaults come from the car the camera is following. They are written to PlayerPrefs
        // only for keys that do not exist yet, so later changes made with the sliders are kept.
        SetCamD = RCCCarCamera.instance.playerController.CamSetD;
        SetCamH = RCCCarCamera.instance.playerController.CamSetH;
        SetCamA = RCCCarCamera.instance.playerController.CamSetA;

        if (!PlayerPrefs.HasKey("SetCamD"))
        {
            PlayerPrefs.SetFloat("SetCamD", SetCamD);
        }
        if (!PlayerPrefs.HasKey("SetCamH"))
        {
            PlayerPrefs.SetFloat("SetCamH", SetCamH);
        }
        if (!PlayerPrefs.HasKey("SetCamA"))
        {
            PlayerPrefs.SetFloat("SetCamA", SetCamA);
        }
    }

    public void CameraSettingsStandart()
    {
        ReadCarCameraSettings();
        RCCCarCamera.instance.distance = SetCamD;
        RCCCarCamera.instance.height = SetCamH;
        RCCCarCamera.instance.heightOffset = SetCamA;
    }

    void CameraSettingsSaved()
    {
        RCCCarCamera.instance.distance = PlayerPrefs.GetFloat("SetCamD");
        RCCCarCamera.instance.height = PlayerPrefs.GetFloat("SetCamH");
        RCCCarCamera.instance.heightOffset = PlayerPrefs.GetFloat("SetCamA");
    }

    public void OnChangeCarCameraSettings()
    {
        // Picks the car defaults when the default-camera toggle is on, otherwise the three values
        // saved by the sliders.
        if (DefaultCamToggle.isOn)
        {
            CameraSettingsStandart();
        }
        else
        {
            CameraSettingsSaved();
        }
    }


    public void InitLanguageKeys()
    {
        textScoresTitle.text = ScriptLocalization.scores;
        textContinue.text = ScriptLocalization.menucontinue;
        textRestart.text = ScriptLocalization.restart;
        textSettings.text = ScriptLocalization.menusettings;
        textMenu.text = ScriptLocalization.menu;
        textBack.text = ScriptLocalization.back;

        textCamPos.text = ScriptLocalization.campos;
        textDistance.text = ScriptLocalization.distance;
        textHeight.text = ScriptLocalization.height;
        textAngle.text = ScriptLocalization.angle;
        textDefCamPos.text = ScriptLocalization.defcampos;
        textSlowMotion.text = ScriptLocalization.slowmotion;

        textAudio.text = ScriptLocalization.audio;
        textMusic.text = ScriptLocalization.music;
        textSounds.text = ScriptLocalization.sound;

        // The rank column header is a literal and is not localized.
        textFinishRank.text = "#";
        textFinishName.text = ScriptLocalization.finishname;
        textFinishScores.text = ScriptLocalization.finishscores;
        textFinishSpectate.text = ScriptLocalization.spectate;
        textFinishRestart.text = ScriptLocalization.restart;
        textFinishMenu.text = ScriptLocalization.menu;


        fight = ScriptLocalization.fight;
    }

}
