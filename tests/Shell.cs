/*
 * Tests for a loading overlay, an audio manager, a content manager and a camera track, run through
 * an EngineHost that builds scenes from registered builders. Each test registers builders with
 * Scene, switches scenes with Load, advances time with Frames or Seconds, and then checks
 * component state. Components are configured with Set and read with Get, which take field names as
 * strings. Every test class derives from EngineTest, so each test starts from a reset host.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine.</summary>
public abstract class EngineTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    protected EngineTest() { EngineHost.Reset(); }

}

public class LoadingOverlayTests : EngineTest
{
    /// <summary>
    /// The overlay starts hidden at alpha 0 with a transitionTime of 1, which is why the tests wait
    /// 1.1 seconds for a fade to finish.
    /// </summary>
    static LOADING MakeOverlay()
    {
        var g = new GameObject("LOADING", typeof(RectTransform), typeof(CanvasGroup), typeof(DontDestroyObject));
        var bar = Wiring.Child(g.transform, "bar", typeof(RectTransform)).GetComponent<RectTransform>();
        var group = g.GetComponent<CanvasGroup>();
        group.alpha = 0;
        return g.AddComponent<LOADING>().Set("pnlLoading", bar).Set("canvasGroup", group).Set("transitionTime", 1f);
    }

    [Fact]
    public void ShowFadesInThenCallsBack_HideInstantCallsBackAtFrameEnd_HideTurnsAFadeInBack()
    {
        EngineHost.Scene("A", () => MakeOverlay());
        EngineHost.Load("A");
        bool shown = false, hidden = false;
        LOADING.Show(() => shown = true);
        EngineHost.Frames(10);
        Assert.False(LOADING.IsOpen);
        // After 10 frames the fade-in is partway through: it is not open yet and its alpha lies
        // strictly between empty and full.
        Assert.InRange(LOADING.main.Get<CanvasGroup>("canvasGroup").alpha, 0.1f, 0.9f);
        EngineHost.Seconds(1.1f);
        Assert.True(LOADING.IsOpen);
        Assert.True(shown);
        Assert.True(LOADING.main.Get<CanvasGroup>("canvasGroup").blocksRaycasts);

        // An instant hide clears alpha at once but delays the callback by one frame, as the next
        // checks show.
        LOADING.Hide(true, () => hidden = true);
        Assert.Equal(0, LOADING.main.Get<CanvasGroup>("canvasGroup").alpha);
        Assert.False(hidden);
        EngineHost.Frames(1);
        Assert.True(hidden);

        // Hiding during a fade-in reverses it, so alpha ends back at 0.
        LOADING.Show();
        EngineHost.Frames(10);
        LOADING.Hide();
        EngineHost.Seconds(1.1f);
        Assert.Equal(0, LOADING.main.Get<CanvasGroup>("canvasGroup").alpha);
    }

    [Fact]
    public void LoadSceneShowsProgressAndKeepsTheOverlay()
    {
        EngineHost.Scene("A", () => MakeOverlay());
        EngineHost.Scene("B", () => new GameObject("b"));
        EngineHost.Load("A");
        var bar = LOADING.main.Get<RectTransform>("pnlLoading");
        LOADING.Show(true);
        LOADING.LoadScene("B");
        var widths = new List<float>();
        // The bar width is sampled on every frame, so a width held for only one frame during
        // loading is still caught.
        for (int i = 0; i < 10; i++) { EngineHost.Frames(1); widths.Add(bar.sizeDelta.x); }
        Assert.Contains(960f, widths);
        Assert.Equal("B", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Unity's bool conversion on an object is false once it is destroyed, so this shows the
        // overlay survived the scene change.
        Assert.True(LOADING.main);
        Assert.True(LOADING.IsOpen);
    }

    [Fact]
    public void WithoutOverlayTheCallbackRunsAtOnce()
    {
        bool called = false;
        // No scene is loaded, so there is no overlay and Show calls back at once.
        LOADING.Show(() => called = true);
        Assert.True(called);
    }
}

public class AudioTests : EngineTest
{
    [Fact]
    public void SavedVolumesRandomPlaylistPerSceneAndButtonSound()
    {
        var menu = new[] { EngineHost.Clip("m1", 1f), EngineHost.Clip("m2", 1f) };
        var game = EngineHost.Clip("g1", 5f);
        var button = EngineHost.Clip("click", 0.1f);
        AudioSource sound = null, music = null;
        EngineHost.Scene("Launcher", () =>
        {
            var g = new GameObject("AudioManager", typeof(DontDestroyObject));
            sound = g.AddComponent<AudioSource>();
            music = g.AddComponent<AudioSource>();
            g.AddComponent<AudioManager>().Set("sourceSound", sound).Set("sourceMusic", music).Set("clipButton", button)
                .Set("clipsMenu", menu.ToList()).Set("clipsGame", new List<AudioClip> { game });
        });
        EngineHost.Scene("Menu", () => { });
        EngineHost.Scene("Game", () => { });
        // The volumes are saved before Launcher loads, so the manager can read them when it
        // starts.
        PlayerPrefs.SetFloat("soundvolume", 0.3f);
        PlayerPrefs.SetFloat("musicvolume", 0.6f);
        EngineHost.Load("Launcher");
        Assert.Equal(0.3f, sound.volume);
        Assert.Equal(0.6f, music.volume);

        EngineHost.Load("Menu");
        Assert.Contains(music.clip, menu);
        Assert.True(music.isPlaying);
        // Both menu clips last 1 second, so after 1.5 seconds the first has ended; music still
        // playing a menu clip shows that the playlist moved on.
        EngineHost.Seconds(1.5f);
        Assert.True(music.isPlaying);
        Assert.Contains(music.clip, menu);

        EngineHost.Load("Game");
        // The game list holds a single clip, so the pick is certain.
        Assert.Same(game, music.clip);

        AudioManager.PlayButton();
        Assert.Same(button, EngineHost.LastOneShot(sound));
    }
}

public class ContentTests : EngineTest
{
    [Fact]
    public void CarsUniqueLeavesOutNew()
    {
        // The entry at key 1 is "NEW", so CarsUnique should keep keys 0 and 2 in order, while Cars
        // keeps all three.
        var cars = new ContentManager.CarDictionary { { 0, "Jeep" }, { 1, "NEW" }, { 2, "Bus" } };
        EngineHost.Scene("A", () => new GameObject("ContentManager").AddComponent<ContentManager>().Set("cars", cars));
        EngineHost.Load("A");
        Assert.Equal(new[] { 0, 2 }, ContentManager.CarsUnique().Keys.ToArray());
        Assert.Equal(3, ContentManager.Cars.Count);
    }
}

public class CamTransformTests : EngineTest
{
    [Fact]
    public void GoesRoundItsTrackPointsAndLoops()
    {
        CamTransform cam = null;
        Transform[] points = null;
        EngineHost.Scene("Menu", () =>
        {
            points = new[] { new GameObject("p0").transform, new GameObject("p1").transform };
            points[0].position = new Vector3(0, 0, 10);
            points[1].position = new Vector3(10, 0, 10);
            var look = new GameObject("car").transform;
            // The very high speed lets the camera reach each track point within a few frames.
            cam = new GameObject("cam").AddComponent<CamTransform>().Set("speed", 50000f).Set("observPoint", look);
            cam.trackPoints = points;
        });
        EngineHost.Load("Menu");
        var visits = new List<int>();
        for (int i = 0; i < 80; i++)
        {
            EngineHost.Frames(1);
            for (int p = 0; p < 2; p++)
                if (Vector3.Distance(cam.transform.position, points[p].position) < 0.01f && (visits.Count == 0 || visits[visits.Count - 1] != p)) visits.Add(p);
        }
        // The sequence 0, 1, 0 shows the camera reached the second point and then looped back to
        // the first.
        Assert.Equal(new[] { 0, 1, 0 }, visits.Take(3).ToArray());
    }
}
