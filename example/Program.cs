using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes and assets, loads Launcher and runs frames until
/// the Menu is up, then reads commands: click NAME, frames N, screen, hit N M, join NAME, leave NAME,
/// set NAME VALUE. It also stands for the other phones in a room: their cars arrive in the Game scene.
/// </summary>
public static class Program
{
    // Frames run after a click: three seconds of the game.
    const int FramesAfterClick = 150;
    // The speed a car runs into another with, in m/s.
    const float HitSpeed = 30;

    public static void Main(string[] args)
    {
        // The game's player runs on a phone.
        Application.platform = RuntimePlatform.Android;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            switch (parts[0])
            {
                case "click":
                    if (!EngineHost.Click(parts[1]))
                    {
                        if (!EngineHost.GUI.Contains("[" + parts[1] + "]")) { Console.WriteLine("no active button " + parts[1]); break; }
                        EngineHost.ClickGUI(parts[1]);
                    }
                    Run(FramesAfterClick);
                    break;
                case "frames": Run(int.Parse(parts[1])); break;
                case "screen": Screen(); break;
                case "hit":
                    var cars = parts[1].Split(' ').Select(n => Car(int.Parse(n))).ToArray();
                    if (cars.Length != 2 || cars.Any(c => !c)) { Console.WriteLine("no cars " + parts[1]); break; }
                    Hit(cars[0], cars[1], HitSpeed);
                    Run(FramesAfterClick);
                    break;
                case "join":
                    if (!PhotonNetwork.inRoom) { Console.WriteLine("not in a room"); break; }
                    PhotonHost.Join(parts[1]);
                    Run(FramesAfterClick);
                    break;
                case "leave":
                    var leaver = PhotonNetwork.playerList.FirstOrDefault(p => p.NickName == parts[1] && p.ID != PhotonNetwork.player.ID);
                    if (leaver == null) { Console.WriteLine("no player " + parts[1]); break; }
                    PhotonHost.Leave(leaver);
                    Run(FramesAfterClick);
                    break;
                case "set":
                    var setting = parts[1].Split(' ');
                    var slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == setting[0] && s.isActiveAndEnabled);
                    var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(t => t.name == setting[0] && t.isActiveAndEnabled);
                    if (slider) slider.value = float.Parse(setting[1], System.Globalization.CultureInfo.InvariantCulture);
                    else if (toggle) toggle.isOn = setting[1] == "on";
                    else { Console.WriteLine("no active slider or toggle " + setting[0]); break; }
                    Run(FramesAfterClick);
                    break;
                case "": break;
                default: Console.WriteLine("commands: click NAME, frames N, screen, hit N M, join NAME, leave NAME, set NAME VALUE"); break;
            }
        }
    }

    /// <summary>Registers the scenes, loads Launcher and runs frames until the Menu is shown.</summary>
    public static void Start()
    {
        Scenes.Register();
        EngineHost.Load("Launcher");
        for (int i = 0; i < 1000 && !(SceneManager.GetActiveScene().name == "Menu" && !LOADING.IsOpen && LOADING.main.Get<CanvasGroup>("canvasGroup").alpha == 0); i++)
            EngineHost.Frames(1);
    }

    /// <summary>Runs frames. In a room, each other player's car arrives once the Game scene is up, at
    /// its own spawn point, as that player's phone sends it.</summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frames(1);
            if (!PhotonNetwork.inRoom || !GameInit.instance) continue;
            foreach (var p in PhotonNetwork.playerList.Where(p => p.ID != PhotonNetwork.player.ID && !PlayersPool.instance.IsPlayerExist(p.ID)).ToList())
            {
                int id = PlayersPool.instance.GetID(p.ID);
                var start = GameInit.instance.startPositions[id].transform;
                var cars = ContentManager.CarsUnique().Values.ToList();
                PhotonHost.InstantiateRemote(p, "Prefabs/Vehicles/" + cars[id % cars.Count], start.position, start.rotation);
            }
        }
    }

    /// <summary>Car N, from 1, in the order PlayersPool lists the players.</summary>
    static RCCCarControllerV2 Car(int n)
    {
        var players = PlayersPool.instance ? PlayersPool.instance.players : null;
        if (players == null || n < 1 || n > players.Count) return null;
        return UnityEngine.Object.FindObjectsOfType<RCCCarControllerV2>().FirstOrDefault(c => c.playerData == players[n - 1]);
    }

    /// <summary>A crash as the physics engine reports it: the first car, driven at the speed (m/s) for
    /// a frame, runs into the second. Another phone's car runs with the state its phone sends, and
    /// is sent stopped after the crash.</summary>
    public static void Hit(RCCCarControllerV2 by, RCCCarControllerV2 target, float speed)
    {
        var body = by.GetComponent<Rigidbody>();
        var view = by.GetComponent<PhotonView>();
        bool remote = view && !view.isMine;
        body.velocity = by.transform.forward * speed;
        if (remote) Send(view, by, body.velocity);
        EngineHost.Frames(1);
        EngineHost.Collide(by.GetComponent<Collider>(), target.GetComponent<Collider>(), body.velocity - target.GetComponent<Rigidbody>().velocity);
        body.velocity = Vector3.zero;
        if (remote) Send(view, by, Vector3.zero);
    }

    /// <summary>The car's state as its owner's phone sends it, at the given velocity.</summary>
    static void Send(PhotonView view, RCCCarControllerV2 car, Vector3 velocity) =>
        PhotonHost.Read(view, new object[] { velocity, car.transform.position, car.transform.rotation, velocity.magnitude * 3.6f,
            car.FrontLeftWheelCollider.steerAngle, car._rotationValueFL }, PhotonNetwork.playerList.First(p => p.ID == car.playerData.player.networkID));

    /// <summary>Prints the active scene's texts, buttons, sliders and toggles, and the debug menu's buttons.</summary>
    public static void Screen()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + " ==");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && !t.GetComponent<Button>()))
            Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " "));
        Console.WriteLine("  buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name)));
        var controls = UnityEngine.Object.FindObjectsOfType<Slider>().Where(c => c.isActiveAndEnabled).Select(c => c.name + " " + c.value)
            .Concat(UnityEngine.Object.FindObjectsOfType<Toggle>().Where(c => c.isActiveAndEnabled).Select(c => c.name + (c.isOn ? " on" : " off"))).ToList();
        if (controls.Count > 0) Console.WriteLine("  settings: " + string.Join(", ", controls));
        var gui = EngineHost.GUI.Where(g => g.StartsWith("[")).ToList();
        if (gui.Count > 0) Console.WriteLine("  debug: " + string.Join(" ", gui));
    }
}
