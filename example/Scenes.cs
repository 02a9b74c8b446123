using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the engine's scenes and assets would hold: a builder per scene that makes its objects and
/// sets their serialized fields, and blank placeholder prefabs served as bundles and Resources.
/// </summary>
public static class Scenes
{
    public static readonly string[] Cars = { "Jeep", "Bus", "Christmas Truck", "NEW" };
    public static readonly string[] Arenas = { "Desert", "Snow" };
    public const string CarsBundle = "cars", ArenasBundle = "arenas";

    public static void Register()
    {
        var cars = Cars.Select(Car).ToList();
        var arenas = Arenas.Select(Arena).ToList();
        EngineHost.Bundle(CarsBundle, cars);
        EngineHost.Bundle(ArenasBundle, arenas);
        foreach (var c in cars) EngineHost.Resource("Prefabs/Vehicles/" + c.name, c);
        foreach (var a in arenas) EngineHost.Resource("Prefabs/Arenas/" + a.name, a);
        EngineHost.Resource("Physics Box", EngineHost.Asset(() => new GameObject("Physics Box", typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView))));
        EngineHost.Scene("Launcher", Launcher);
        EngineHost.Scene("Menu", Menu);
        EngineHost.Scene("Game", Game);
    }

    static GameObject Persistent(string name, params System.Type[] components)
    {
        var g = new GameObject(name, components);
        g.AddComponent<DontDestroyObject>();
        return g;
    }

    static void Launcher()
    {
        var canvas = Persistent("CANVAS", typeof(RectTransform), typeof(CanvasScaler)).transform;
        var banner = Wiring.UI<Image>(canvas, "BANNER").gameObject.AddComponent<AdmobBannerSpace>();
        banner.CONTENT = Wiring.Child(canvas, "CONTENT", typeof(RectTransform)).GetComponent<RectTransform>();

        var loading = Persistent("LOADING", typeof(RectTransform), typeof(CanvasGroup));
        loading.GetComponent<CanvasGroup>().alpha = 0;
        loading.AddComponent<LOADING>().Set("pnlLoading", Wiring.Child(loading.transform, "bar", typeof(RectTransform)).GetComponent<RectTransform>())
            .Set("canvasGroup", loading.GetComponent<CanvasGroup>());

        Persistent("CORE").AddComponent<CORE>().Set("_appleIDFree", "1000000001").Set("_appleIDPaid", "1000000002").Set("startMoney", 1000);

        var audio = Persistent("AudioManager");
        audio.AddComponent<AudioManager>().Set("sourceSound", audio.AddComponent<AudioSource>()).Set("sourceMusic", audio.AddComponent<AudioSource>())
            .Set("clipButton", EngineHost.Clip("click", 0.2f))
            .Set("clipsMenu", new List<AudioClip> { EngineHost.Clip("menu theme", 60), EngineHost.Clip("menu groove", 45) })
            .Set("clipsGame", new List<AudioClip> { EngineHost.Clip("arena rock", 90), EngineHost.Clip("arena drive", 75) });

        Persistent("ASSETBUNDLES").AddComponent<ASSETBUNDLES>().Set("bundleScenes", "scenes").Set("bundleCars", CarsBundle).Set("bundleArenas", ArenasBundle);

        var content = new ContentManager.CarDictionary();
        for (int i = 0; i < Cars.Length; i++) content.Add(i, Cars[i]);
        var arenas = new ContentManager.ArenaDictionary();
        for (int i = 0; i < Arenas.Length; i++) arenas.Add(i, new ContentManager.ArenaItem { name = Arenas[i], sprite = new Sprite { name = Arenas[i] }, price = 0 });
        Persistent("ContentManager").AddComponent<ContentManager>().Set("cars", content).Set("arenas", arenas);

        var message = Persistent("MESSAGE", typeof(RectTransform)).AddComponent<MESSAGE>().Set("urlPrivacyPolicy", "https://example.com/privacy").Set("urlTermsOfUse", "https://example.com/terms");
        message.AutoWire(message.transform, ("btnAccept", "pnlMain"), ("btnDecline", "pnlMain"), ("txtHeader", "pnlMain"), ("txtMessage", "pnlMain"),
            ("btnPrivacyPolicy", "pnlLegal"), ("btnTermsOfUse", "pnlLegal"), ("btnLegalAccept", "pnlLegal"), ("btnLegalDecline", "pnlLegal"),
            ("txtLegalHeader", "pnlLegal"), ("txtLegalMessage", "pnlLegal"));
        message.Get<GameObject>("pnlMain").SetActive(false);
        message.Get<GameObject>("pnlLegal").SetActive(false);

        Persistent("DEBUGMENU").AddComponent<DEBUGMENU>();
        Persistent("VersionController").AddComponent<VersionController>().Set("appIcon", new Sprite { name = "icon" });
        Persistent("PromoManager").AddComponent<PromoManager>().Set("gameName", "MONSTER TRUCKS").Set("urlAndroid", "market://details?id=com.example.trucks")
            .Set("urlIOS", "itms-apps://itunes.apple.com/app/id1000000003").Set("textStart", "Try our new game!")
            .Set("textBanner", "Monster trucks are here!").Set("textMotivated", "Install it and get a bonus car!");
    }

    static void Menu()
    {
        new GameObject("CheckLevel").AddComponent<CheckLevel>();
        var canvas = new GameObject("MenuCanvas", typeof(RectTransform)).transform;

        var menu = Wiring.UI<UIMenuManager>(canvas, "UIMenuManager").AutoWire(canvas,
            ("textMoney", "panelMenu"), ("textCar", "panelMenu"), ("textArena", "panelMenu"), ("imageArena", "panelMenu"), ("btnCarNext", "panelMenu"),
            ("btnCarPrevious", "panelMenu"), ("btnArenaNext", "panelMenu"), ("btnArenaPrevious", "panelMenu"), ("btnStart", "panelMenu"), ("btnShop", "panelMenu"));
        menu.Get<GameObject>("loadingCar").SetActive(false);

        var platform = new GameObject("Platform").transform;
        var carPos = Wiring.Child(platform, "CarPosition").transform;
        new GameObject("ChangeItem").AddComponent<ChangeItem>().Set("transformPos", carPos).Set("brightnessFlares", 0.5f);
        var rotate = new GameObject("TouchRotate").AddComponent<TouchRotate>();
        rotate.platform = platform; rotate.axis = TouchRotate.Axis.HORIZONTAL; rotate.autorotation = true; rotate.TouchSpeed = 0.2f; rotate.AutoSpeed = 0.5f;

        var track = new[] { new Vector3(-6, 2, -6), new Vector3(6, 2, -6), new Vector3(0, 3, 8) }
            .Select((p, i) => { var t = new GameObject("track" + i).transform; t.position = p; return t; }).ToArray();
        var cam = new GameObject("MenuCamera", typeof(Camera)).AddComponent<CamTransform>().Set("speed", 500f).Set("observPoint", carPos);
        cam.trackPoints = track;

        var market = Wiring.UI<UI_MARKET>(canvas, "UI_MARKET").AutoWire(canvas, ("btnRestore", "windowMarket"), ("btnClose", "windowMarket"));
        var window = market.Get<GameObject>("windowMarket").transform;
        var goods = new UI_MARKET.DictionaryPurchases
        {
            { "coins_5000", Good(window, "5000 COINS", UI_MARKET.GoodsType.COINS, 5000, 0.99f, "coins_5000") },
            { "coins_50000", Good(window, "50000 COINS", UI_MARKET.GoodsType.COINS, 50000, 4.99f, "coins_50000") },
            { "no_ads", Good(window, "NO ADS", UI_MARKET.GoodsType.REMOVE_ADS, 0, 1.99f, "no_ads") },
        };
        market.Set("content", goods).Set("removeAdsKey", "no_ads");
        window.gameObject.SetActive(false);

        var multiplayer = new GameObject("MultiplayerSystem", typeof(PhotonView));
        multiplayer.GetComponent<PhotonView>().viewID = 1;
        multiplayer.AddComponent<MultiplayerSystem>();
        var quick = Wiring.UI<UIMultiplayerManager>(canvas, "UIMultiplayerManager");
        var panel = menu.Get<GameObject>("panelMenu").transform;
        quick.buttonQuickMatchSearch = Wiring.UI<Button>(panel, "QuickMatch");
        quick.buttonCancelSearch = Wiring.UI<Button>(panel, "CancelSearch");
    }

    static UI_MARKET.GoodsController Good(Transform window, string name, UI_MARKET.GoodsType type, int value, float price, string sku)
    {
        var row = Wiring.UI<GoodsInfo>(window, "Row_" + sku);
        var buy = Wiring.UI<Button>(row.transform, "Buy_" + sku);
        row.Set("btnPurchase", buy).Set("onDragButtonInScroll", buy.gameObject.AddComponent<OnDragButtonInScroll>()).AutoWire(row.transform);
        var good = new UI_MARKET.GoodsController().Set("name", name).Set("type", type).Set("value", value).Set("price", price).Set("info", row)
            .Set("googlePlaySKU", sku).Set("appleAppStoreSKU", sku).Set("productType", type == UI_MARKET.GoodsType.COINS ? UnityEngine.Purchasing.ProductType.Consumable : UnityEngine.Purchasing.ProductType.NonConsumable);
        // The row's texts as the editor's "setup products details" saved them.
        good.UpdateName();
        good.UpdateValue();
        return good;
    }

    static void Game()
    {
        new GameObject("CheckLevel").AddComponent<CheckLevel>();
        new GameObject("PlayersPool").AddComponent<PlayersPool>().players = new List<PlayerData>();
        var canvas = new GameObject("GameCanvas", typeof(RectTransform)).transform;

        var popup = EngineHost.Asset(() =>
        {
            var p = Wiring.UI<ScoresAnimation>(null, "ScorePopup");
            p.text = p.gameObject.AddComponent<Text>();
            return p.gameObject;
        });
        var ui = Wiring.UI<UIManager>(canvas, "UIManager").Set("textScoresGo", popup);
        ui.rankPositions = Enumerable.Range(1, 6).Select(i => Row(canvas, "Rank#" + i)).ToList();
        ui.AutoWire(canvas,
            ("buttPause", "HUDUI"), ("buttCamera", "HUDUI"), ("btnGaz", "HUDUI"), ("btnBrake", "HUDUI"), ("btnHandbrake", "HUDUI"), ("btnLeft", "HUDUI"), ("btnRight", "HUDUI"),
            ("radarUI", "DashboardUI"), ("scoresUI", "DashboardUI"), ("animationScores", "DashboardUI"), ("healthBar", "DashboardUI"), ("speedometr", "DashboardUI"),
            ("carTimer", "DashboardUI"), ("startCountText", "HUDUI"),
            ("menuPauseUI", "PauseUI"), ("bgMenu", "PauseUI"), ("menuPauseSettingsUI", "PauseUI"),
            ("btnContinue", "menuPauseUI"), ("btnRestart", "menuPauseUI"), ("btnSettings", "menuPauseUI"), ("btnMenu", "menuPauseUI"),
            ("textContinue", "btnContinue"), ("textRestart", "btnRestart"), ("textSettings", "btnSettings"), ("textMenu", "btnMenu"),
            ("DistanceSlider", "menuPauseSettingsUI"), ("HeightSlider", "menuPauseSettingsUI"), ("AngleSlider", "menuPauseSettingsUI"),
            ("MusicsSlider", "menuPauseSettingsUI"), ("SoundsSlider", "menuPauseSettingsUI"), ("DefaultCamToggle", "menuPauseSettingsUI"),
            ("SlowMotionToggle", "menuPauseSettingsUI"), ("btnSettingsBack", "menuPauseSettingsUI"), ("textBack", "btnSettingsBack"),
            ("textCamPos", "menuPauseSettingsUI"), ("textDistance", "menuPauseSettingsUI"), ("textHeight", "menuPauseSettingsUI"), ("textAngle", "menuPauseSettingsUI"),
            ("textDefCamPos", "menuPauseSettingsUI"), ("textSlowMotion", "menuPauseSettingsUI"), ("textAudio", "menuPauseSettingsUI"),
            ("textMusic", "menuPauseSettingsUI"), ("textSounds", "menuPauseSettingsUI"),
            ("menuFinishUI", "FinishUI"), ("btnFinishRestart", "FinishUI"), ("btnFinishMenu", "FinishUI"),
            ("videoReward", "FinishUI"), ("rankHead", "FinishUI"), ("textScoresTitle", "FinishUI"), ("textFinishRank", "rankHead"),
            ("textFinishName", "rankHead"), ("textFinishScores", "rankHead"), ("textFinishSpectate", "btnFinishSpectate"),
            ("textFinishRestart", "btnFinishRestart"), ("textFinishMenu", "btnFinishMenu"));
        ui.healthBar.AddComponent<Scrollbar>();
        ui.Get<Button>("buttPause").gameObject.AddComponent<Image>();
        ui.videoReward.AutoWire(ui.videoReward.transform, ("textButton", "buttonClaim"));
        ui.Get<RankPosition>("rankHead").AutoWire(ui.Get<RankPosition>("rankHead").transform);
        foreach (var r in ui.rankPositions) r.transform.SetParent(ui.Get<GameObject>("FinishUI").transform, false);
        foreach (var hidden in new[] { "PauseUI", "menuPauseSettingsUI", "FinishUI" }) ui.Get<GameObject>(hidden).SetActive(false);
        ui.Get<GameObject>("radarCamera").AddComponent<radar>();

        var cameraRig = new GameObject("MainCamera", typeof(Camera), typeof(UnityStandardAssets.ImageEffects.MotionBlur));
        cameraRig.AddComponent<RCCCarCamera>().ChangeTargetTime = 2f;
        var manager = new GameObject("RCCCamManager").AddComponent<RCCCamManager>();
        var top = new GameObject("TopCamera", typeof(Camera));
        top.SetActive(false);
        manager.cameras = new List<GameObject> { cameraRig, top };

        var init = new GameObject("GameInit").AddComponent<GameInit>();
        init.arrowPrefab = EngineHost.Asset(() => new GameObject("Arrow", typeof(RectTransform), typeof(Image)));
        init.labelPrefab = EngineHost.Asset(() => Wiring.UI<Text>(null, "NameLabel").gameObject);
    }

    static RankPosition Row(Transform parent, string name)
    {
        var row = Wiring.UI<RankPosition>(parent, name);
        return row.AutoWire(row.transform);
    }

    /// <summary>A blank placeholder car: body, wheels, flares, shadow and one hinged door.</summary>
    static GameObject Car(string name) => EngineHost.Asset(() =>
    {
        var car = new GameObject(name, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView));
        var controller = car.AddComponent<RCCCarControllerV2>();
        controller.FrontLeftWheelCollider = Wiring.Child(car.transform, "FL", typeof(WheelCollider)).GetComponent<WheelCollider>();
        controller.FrontRightWheelCollider = Wiring.Child(car.transform, "FR", typeof(WheelCollider)).GetComponent<WheelCollider>();
        controller.engineSound = car.AddComponent<AudioSource>();
        controller.skidSound = car.AddComponent<AudioSource>();
        car.AddComponent<PlayerSync>();

        var flares = car.AddComponent<FlaresManager>();
        flares.panelFlares = Wiring.Child(car.transform, "Flares", typeof(LensFlare));
        var spot = Wiring.Child(flares.panelFlares.transform, "Spot", typeof(Light)).GetComponent<Light>();
        spot.type = LightType.Spot;
        flares.listFalyers = new List<LensFlare> { flares.panelFlares.GetComponent<LensFlare>() };
        flares.listSpotLights = new List<Light> { spot };
        flares.listAreaLights = new List<Light> { Wiring.Child(flares.panelFlares.transform, "Area", typeof(Light)).GetComponent<Light>() };
        flares.panelShadow = Wiring.Child(car.transform, "Shadow", typeof(ShadowProjector));

        var door = Wiring.Child(car.transform, "Door", typeof(Rigidbody), typeof(HingeJoint), typeof(MeshCollider));
        door.transform.localPosition = new Vector3(1, 0.5f, 0);
        door.GetComponent<HingeJoint>().limits = new JointLimits { min = -60, max = 0 };
        door.AddComponent<FinishHingeJoint>();
        return car;
    });

    /// <summary>A blank placeholder arena: ground, six spawn points, a centre and a breakable prop.</summary>
    static GameObject Arena(string name) => EngineHost.Asset(() =>
    {
        var arena = new GameObject(name);
        var manager = arena.AddComponent<ArenaManager>();
        manager.ArenaName = name.ToUpper() + " ARENA";
        var ground = Wiring.Child(arena.transform, "Ground", typeof(BoxCollider)).GetComponent<BoxCollider>();
        ground.size = new Vector3(200, 1, 200);
        manager.positions = Enumerable.Range(0, 6).Select(i =>
        {
            var p = Wiring.Child(arena.transform, "pos" + i);
            p.transform.position = Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0.5f, 30);
            p.transform.rotation = Quaternion.Euler(0, 60 * i + 180, 0);
            return p;
        }).ToArray();
        manager.mapCenter = Wiring.Child(arena.transform, "MapCenter");
        var prop = Wiring.Child(arena.transform, "Barrels").AddComponent<PreDestructedObjects>();
        prop.transform.position = new Vector3(10, 0.5f, 10);
        for (int i = 0; i < 3; i++)
        {
            var piece = Wiring.Child(prop.transform, "Barrel" + i, typeof(Rigidbody), typeof(BoxCollider));
            piece.GetComponent<Rigidbody>().isKinematic = true;
            piece.AddComponent<ChildCollider>().destructionController = prop;
        }
        return arena;
    });
}
