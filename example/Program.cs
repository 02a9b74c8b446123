using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes and assets, loads Launcher and runs frames until
/// the Menu is up, then reads commands: click NAME, frames N, screen.
/// </summary>
public static class Program
{
    // Frames run after a click: three seconds of the game.
    const int FramesAfterClick = 150;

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
                    EngineHost.Frames(FramesAfterClick);
                    break;
                case "frames": EngineHost.Frames(int.Parse(parts[1])); break;
                case "screen": Screen(); break;
                case "": break;
                default: Console.WriteLine("commands: click NAME, frames N, screen"); break;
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

    /// <summary>Prints the active scene's texts and buttons, and the debug menu's.</summary>
    public static void Screen()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + " ==");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && !t.GetComponent<Button>()))
            Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " "));
        Console.WriteLine("  buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name)));
        var gui = EngineHost.GUI.Where(g => g.StartsWith("[")).ToList();
        if (gui.Count > 0) Console.WriteLine("  debug: " + string.Join(" ", gui));
    }
}
