/*
 * Drives the Menu scene's panel through the single instance held in _main. Initialize wires the
 * car, arena, start and shop buttons to ChangeItem, MultiplayerSystem and UI_MARKET, shows the
 * money, asks for the legal agreement while it is unconfirmed and lets AdmobAd start itself. The
 * selection handlers save the chosen car and arena IDs in PlayerPrefs, where the money is also
 * kept under "money".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Menu scene's panel: money, the showroom's car and arena, start, shop, and the exit prompt on
/// Escape.
/// </summary>
public class UIMenuManager : MonoBehaviour
{
    private static UIMenuManager _main;
    public static UIMenuManager main { get { return _main; } }

    [SerializeField] private GameObject panelMenu;
    [SerializeField] private GameObject loadingCar;
    [SerializeField] private Text textMoney;
    [SerializeField] private Text textCar;
    [SerializeField] private Text textArena;
    [SerializeField] private Image imageArena;
    [SerializeField] private Button btnCarNext;
    [SerializeField] private Button btnCarPrevious;
    [SerializeField] private Button btnArenaNext;
    [SerializeField] private Button btnArenaPrevious;
    [SerializeField] private Button btnStart;
    [SerializeField] private Button btnShop;

    void Awake()
    {
        // A later duplicate removes only this component, so the first menu stays the one the
        // static methods use.
        if (!_main) _main = this;
        else Destroy(this);
    }

    public static void Initialize()
    {
        // Does nothing when no menu exists; each call adds its listeners again, so a second call
        // would make every button act twice.
        if (!main) return;

        main.btnCarNext.onClick.AddListener(() => { ChangeItem.main.CarPlus(); AudioManager.PlayButton(); });
        main.btnCarPrevious.onClick.AddListener(() => { ChangeItem.main.CarMinus(); AudioManager.PlayButton(); });
        main.btnArenaNext.onClick.AddListener(() => { ChangeItem.main.ArenaPlus(); AudioManager.PlayButton(); });
        main.btnArenaPrevious.onClick.AddListener(() => { ChangeItem.main.ArenaMinus(); AudioManager.PlayButton(); });
        // Start always launches the offline classic mode.
        main.btnStart.onClick.AddListener(() => { MultiplayerSystem.StartGame(GameMode.CLASSIC_OFFLAIN); AudioManager.PlayButton(); });
        main.btnShop.onClick.AddListener(() => { UI_MARKET.main.Show(); AudioManager.PlayButton(); });

        main.ShowMoney();

        if (!MESSAGE.IsLegalAgreementConfirmed)
            MESSAGE.ShowLegalAgreement();

        AdmobAd.CheckAutoInit();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            MESSAGE.MsgExit();
    }

    private void ShowMoney()
    {
        textMoney.text = PlayerPrefs.GetInt("money").ToString();
    }

    public static void CurrencyTransfer(int value)
    {
        // The amount is signed, so a negative value spends money: 100 plus -30 stores 70. The sum
        // is saved even without a menu, and only the label waits for one.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + value);
        if (main) main.ShowMoney();
    }

    public static void LoadingCar(bool isLoading)
    {
        if (main) main.loadingCar.SetActive(isLoading);
    }

    public void CarStatusButton()
    {
        // The name is read from ContentManager.Cars at the index ChangeItem holds, and that same
        // index is saved as the selected car.
        textCar.text = ContentManager.Cars[ChangeItem.main.CurrentCarID];
        PlayerPrefs.SetInt("selectcar", ChangeItem.main.CurrentCarID);
    }

    public void ArenaStatusButton()
    {
        ContentManager.ArenaItem arena = ContentManager.Arenas[ChangeItem.main.CurrentArenaID];
        textArena.text = arena.name;
        imageArena.sprite = arena.sprite;
        PlayerPrefs.SetInt("gamearena", ChangeItem.main.CurrentArenaID);
    }

    /// <summary>
    /// The menu panel hides while the market is open.
    /// </summary>
    public void PanelMarket(bool isOpen)
    {
        panelMenu.SetActive(!isOpen);
    }

    public static void RemoveAds()
    {
        PlayerPrefs.SetInt("noads", 1);
        if (AdmobAd.banner != null)
            AdmobAd.banner.Hide();
    }
}
