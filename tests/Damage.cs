/*
 * Drives whole matches and small hand-built scenes through EngineHost, then checks camera, damage,
 * lighting and minor scene behaviours by their visible effects. CameraTests and DamageTests
 * inherit MatchTest, whose Fight helper runs from the menu into a started fight. SmallPartsTests
 * instead builds its scenes from bare GameObjects. Each test sets some state, advances simulated
 * time with EngineHost.Frames or Seconds, and then asserts, so the order of those calls decides
 * what has had a chance to update. Removed objects are checked through Unity's bool conversion,
 * which is false once an object is destroyed.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class CameraTests : MatchTest
{
    /// <summary>
    /// The camera is expected to chase from behind at its distance, to swing in front after the car
    /// has reversed for 3 seconds, and to roll by 10 degrees while the car slides sideways.
    /// </summary>
    [Fact]
    public void FollowsWithFovTiltAndTurnsRoundWhenBackingFast()
    {
        Fight();
        var camera = RCCCarCamera.instance;
        var body = Mine.GetComponent<Rigidbody>();
        body.velocity = Mine.transform.forward * 25;
        EngineHost.Frames(1);
        Assert.Equal(60, camera.GetComponent<Camera>().fieldOfView, 3);
        Vector3 behind = Mine.transform.position - Mine.transform.forward * camera.distance;
        // Only x and z are compared, so the camera's height is ignored. Precision 1 makes xUnit
        // round to one decimal, so the offset must be under 0.05.
        Assert.Equal(0, (new Vector2(camera.transform.position.x, camera.transform.position.z) - new Vector2(behind.x, behind.z)).magnitude, 1);

        body.velocity = -Mine.transform.forward * 10;
        float before = camera.transform.eulerAngles.y;
        EngineHost.Seconds(3);
        Vector3 ahead = Mine.transform.position + Mine.transform.forward * camera.distance;
        // Precision 0 here accepts an offset under 0.5 once the camera has swung in front of the
        // car.
        Assert.Equal(0, (new Vector2(camera.transform.position.x, camera.transform.position.z) - new Vector2(ahead.x, ahead.z)).magnitude, 0);

        body.velocity = Mine.transform.right * 20;
        EngineHost.Seconds(2);
        // Mathf.Repeat maps eulerAngles.z from 0..360 into -180..180, so a left roll compares as
        // negative. For example, z = 350 gives Repeat(530, 360) = 170, and 170 - 180 = -10.
        float roll = Mathf.Repeat(camera.transform.eulerAngles.z + 180, 360) - 180;
        Assert.Equal(-10, roll, 1);
    }

    /// <summary>
    /// Slow motion drops timeScale to 0.2, enables MB and hides each target's first UI marker, and
    /// all three revert after 4.1 seconds. Pausing sets timeScale to 0, yet the camera must still
    /// move over the next frames.
    /// </summary>
    [Fact]
    public void SlowMotionHidesMarkersAndRestores_PauseViewCircles()
    {
        Fight();
        var camera = RCCCarCamera.instance;
        camera.SlowMotion();
        EngineHost.Frames(1);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(camera.MB.enabled);
        Assert.All(GameInit.instance.targetsCarController, c => Assert.False(c.UIobjs[0].activeSelf));
        EngineHost.Seconds(4.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(camera.MB.enabled);
        Assert.All(GameInit.instance.targetsCarController, c => Assert.True(c.UIobjs[0].activeSelf));

        // With enableSlowMotion off, SlowMotion must leave timeScale at 1.
        camera.enableSlowMotion = false;
        camera.SlowMotion();
        Assert.Equal(1, Time.timeScale);

        Click("buttPause");
        Vector3 at = camera.transform.position;
        EngineHost.Frames(10);
        Assert.NotEqual(at, camera.transform.position);
        Assert.Equal(0, Time.timeScale);
    }

    /// <summary>
    /// After the player's car is destroyed, the camera stays on it for at least a second. By 2.2
    /// seconds it has moved to another car from GameInit's targets, whose dashboard is flagged for
    /// a restart while the player's is not.
    /// </summary>
    [Fact]
    public void AfterTheCarGoesItSpectatesAnotherCarAtItsInterval()
    {
        Fight();
        var camera = RCCCarCamera.instance;
        Mine.CarDestroy();
        EngineHost.Seconds(1);
        Assert.Same(Mine.transform, camera.playerTransform);
        EngineHost.Seconds(1.2f);
        Assert.NotSame(Mine.transform, camera.playerTransform);
        Assert.Contains(camera.playerTransform.gameObject, GameInit.instance.targets);
        Assert.True(camera.playerController.restartDashBoard);
        Assert.False(Mine.restartDashBoard);
    }
}

public class DamageTests : MatchTest
{
    /// <summary>
    /// Returns the first FinishHingeJoint found anywhere under the car.
    /// </summary>
    static FinishHingeJoint Door(RCCCarControllerV2 car) => car.GetComponentInChildren<FinishHingeJoint>();

    /// <summary>
    /// Three 10-point hits step a door from a locked hinge, to a -60..0 swing, to a breakable
    /// hinge, and then to detached and destroyed one frame later. A door marked AlwaysOnCar keeps
    /// its parent and an unbreakable hinge after the same three hits.
    /// </summary>
    [Fact]
    public void EachHitMovesAPartOneStep_AlwaysOnCarPartsStay()
    {
        Fight();
        var bots = Bots;
        var door = Door(bots[0]);
        var hinge = door.GetComponent<HingeJoint>();
        Assert.Equal((0f, 0f), (hinge.limits.min, hinge.limits.max));
        Assert.Same(bots[0].transform, door.transform.parent);
        Program.Hit(Mine, bots[0], 10);
        Assert.Equal((-60f, 0f), (hinge.limits.min, hinge.limits.max));
        Program.Hit(Mine, bots[0], 10);
        Assert.Equal(150, hinge.breakForce);
        Program.Hit(Mine, bots[0], 10);
        EngineHost.Frames(1);
        Assert.Null(door.transform.parent);
        // A destroyed Unity object converts to false, so these two lines check that both the hinge
        // and the door component are gone.
        Assert.False(hinge);
        Assert.False(door);

        var kept = Door(bots[1]);
        kept.AlwaysOnCar = true;
        for (int i = 0; i < 3; i++) Program.Hit(Mine, bots[1], 10);
        EngineHost.Frames(1);
        Assert.Same(bots[1].transform, kept.transform.parent);
        Assert.True(kept.GetComponent<HingeJoint>());
        Assert.Equal(float.PositiveInfinity, kept.GetComponent<HingeJoint>().breakForce);
    }

    /// <summary>
    /// In the menu, DamageSystem leaves the hinge locked. In a fight, a destroyed car's door
    /// detaches at once, loses its hinge and is thrown more than 0.5 above the car. It lingers for
    /// a few seconds and its GameObject is gone 10 seconds later.
    /// </summary>
    [Fact]
    public void ADestroyedCarsPartsFlyOffAndGo_NothingDamagedAfterwardsOrInTheMenu()
    {
        Start();
        Door(Object.FindObjectOfType<RCCCarControllerV2>()).DamageSystem();
        Assert.Equal(0f, Door(Object.FindObjectOfType<RCCCarControllerV2>()).GetComponent<HingeJoint>().limits.min);

        Click("btnStart");
        EngineHost.Seconds(6);
        var bot = Bots[0];
        var door = Door(bot);
        Assert.Same(bot.transform, door.transform.parent);
        bot.CarDestroy();
        door.DamageSystem();
        EngineHost.Frames(1);
        Assert.Null(door.transform.parent);
        Assert.False(door.GetComponent<HingeJoint>());
        Assert.True(door.transform.position.y > bot.transform.position.y + 0.5f);
        EngineHost.Seconds(3);
        // Either the door has settled as crashed or its component is already destroyed. The
        // GameObject itself must still exist at this point.
        Assert.True(door.isCrashed || !door);
        Assert.True(door.gameObject);
        EngineHost.Seconds(7);
        Assert.False(door.gameObject);
    }

    /// <summary>
    /// A collision given the vector (0, 0, 2) must leave every piece kinematic, while one given (0,
    /// 0, 8) must free them all.
    /// </summary>
    [Fact]
    public void APropFallsApartOnAHardHitOnly()
    {
        Fight();
        var prop = Object.FindObjectOfType<PreDestructedObjects>();
        var pieces = prop.GetComponentsInChildren<Rigidbody>();
        EngineHost.Collide(pieces[0].GetComponent<Collider>(), Mine.GetComponent<Collider>(), new Vector3(0, 0, 2));
        Assert.All(pieces, p => Assert.True(p.isKinematic));
        EngineHost.Collide(pieces[1].GetComponent<Collider>(), Mine.GetComponent<Collider>(), new Vector3(0, 0, 8));
        Assert.All(pieces, p => Assert.False(p.isKinematic));
    }

    /// <summary>
    /// In the menu's FlaresManager, quality 1 swaps spot lights for area lights, and the brightness
    /// setting reaches the flare list. In a match, the car's own FlaresManager hides both panels,
    /// and at quality 0 it turns area lights off. CheckSettings is called after each Set to apply
    /// it.
    /// </summary>
    [Fact]
    public void FlaresFollowQualityAndScene()
    {
        Start();
        var flares = ChangeItem.main.flaresManager;
        Assert.True(flares.panelFlares.activeSelf);
        Assert.True(flares.listSpotLights[0].gameObject.activeSelf);
        Assert.True(flares.panelShadow.activeSelf);
        Object.FindObjectOfType<VersionController>().Set("quality", 1);
        flares.CheckSettings();
        Assert.False(flares.listSpotLights[0].gameObject.activeSelf);
        Assert.True(flares.listAreaLights[0].gameObject.activeSelf);
        flares.SetBrightnessFlares(0.2f);
        Assert.Equal(0.2f, flares.listFalyers[0].brightness);

        Click("btnStart");
        EngineHost.Frames(5);
        var inGame = Mine.GetComponent<FlaresManager>();
        Assert.False(inGame.panelFlares.activeSelf);
        Assert.False(inGame.panelShadow.activeSelf);
        Object.FindObjectOfType<VersionController>().Set("quality", 0);
        inGame.CheckSettings();
        Assert.False(inGame.listAreaLights[0].gameObject.activeSelf);
    }

    [Fact]
    public void DebrisPlaysOutsideTheMenu_ExplosionFades()
    {
        // Builds a bare object holding a ParticleSystem, a BoxCollider and the Debris behaviour.
        // It is created inside each scene's setup so that it belongs to that scene.
        ParticleSystem Debris()
        {
            var g = new GameObject("Debris", typeof(ParticleSystem), typeof(BoxCollider));
            g.AddComponent<global::Debris>();
            return g.GetComponent<ParticleSystem>();
        }
        ParticleSystem inMenu = null, inGame = null;
        Explosion explosion = null;
        EngineHost.Scene("Menu", () => inMenu = Debris());
        EngineHost.Scene("Game", () => { inGame = Debris(); explosion = new GameObject("x").AddComponent<Explosion>(); });
        EngineHost.Load("Menu");
        // A trigger with no other collider must not start the particles in the Menu scene, but
        // must start them in Game.
        EngineHost.Trigger(inMenu.GetComponent<Collider>(), null);
        Assert.False(EngineHost.Playing(inMenu));
        EngineHost.Load("Game");
        EngineHost.Trigger(inGame.GetComponent<Collider>(), null);
        Assert.True(EngineHost.Playing(inGame));
        explosion.x = 50;
        EngineHost.Frames(1);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), explosion.y);
    }
}

public class SmallPartsTests : EngineTest
{
    /// <summary>
    /// A single scene exercises several small behaviours: the fps label, a persistent object, spawn
    /// point placement, hyperlink logging, and what survives a scene change.
    /// </summary>
    [Fact]
    public void FpsLabel_KeptObject_SpawnPointsDropToTheGround_HrefLogged()
    {
        ArenaManager arena = null;
        TextPic pic = null;
        EngineHost.Scene("A", () =>
        {
            new GameObject("fps").AddComponent<fpsO>();
            new GameObject("kept").AddComponent<DontDestroyObject>();
            // A 100 by 1 by 100 box centred on the origin has its top face at y = 0.5, which is
            // where a spawn point is expected to land.
            new GameObject("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
            arena = new GameObject("Arena").AddComponent<ArenaManager>();
            arena.positions = new[] { new GameObject("spawn a"), new GameObject("spawn b") };
            arena.positions[0].transform.position = new Vector3(3, 20, 4);
            arena.positions[1].transform.position = new Vector3(-3, 7, 0);
            var g = new GameObject("href");
            pic = g.AddComponent<TextPic>();
            g.AddComponent<testHref>();
        });
        EngineHost.Scene("B", () => { });
        EngineHost.Load("A");
        EngineHost.Frames(40);
        // After 40 frames, the single GUI string must parse in the current culture to a value
        // between 45 and 55.
        Assert.InRange(float.Parse(EngineHost.GUI.Single(), System.Globalization.CultureInfo.CurrentCulture), 45f, 55f);

        // run is non-public, so it is called through reflection. It renames the points pos0 and
        // pos1 in order and drops spawn a from (3, 20, 4) to (3, 0.5, 4).
        typeof(ArenaManager).GetMethod("run", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(arena, null);
        Assert.Equal(new[] { "pos0", "pos1" }, arena.positions.Select(p => p.name).ToArray());
        Assert.Equal(new Vector3(3, 0.5f, 4), arena.positions[0].transform.position);

        pic.onHrefClick.Invoke("terms");
        Assert.Contains("Click on the terms", EngineHost.Logs);
        // Once the object is inactive, a clicked link must no longer be logged.
        pic.gameObject.SetActive(false);
        pic.onHrefClick.Invoke("privacy");
        Assert.DoesNotContain("Click on the privacy", EngineHost.Logs);

        // Loading B must keep exactly one DontDestroyObject and discard the arena.
        EngineHost.Load("B");
        Assert.NotNull(Object.FindObjectsOfType<DontDestroyObject>().SingleOrDefault());
        Assert.Null(Object.FindObjectOfType<ArenaManager>());
    }
}
