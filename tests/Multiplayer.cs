/*
 * Tests quick matchmaking, in-match network sync and a networked demo scene. PhotonHost opens
 * rooms, joins or removes remote players, delivers RPCs and runs the serialize write and read
 * paths. The assertions then check room state, the active scene and the spawned cars.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class QuickMatchTests : GameTest
{
    /// <summary>
    /// With no open room, the search creates a three-player room tagged with the mode under key
    /// "m", and this client is its master. After the first join the game stays in Menu and the room
    /// stays open. The second join fills the room, closes it and sends StartMatch to all players
    /// with the stored arena 1, which loads Game in the Snow arena.
    /// </summary>
    [Fact]
    public void SearchCreatesARoomThatStartsForEveryoneWhenFull()
    {
        Start();
        PlayerPrefs.SetInt("gamearena", 1);
        Click("QuickMatch");
        Assert.Equal(GameMode.CLASSIC, Game.Mode);
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(3, PhotonNetwork.room.MaxPlayers);
        Assert.Equal((int)GameMode.CLASSIC, PhotonNetwork.room.CustomProperties["m"]);

        PhotonHost.Join("Ann");
        EngineHost.Frames(2);
        Assert.Equal("Menu", Scene);
        Assert.True(PhotonNetwork.room.IsOpen);
        PhotonHost.Join("Bob");
        EngineHost.Frames(3);
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Contains(PhotonHost.SentRPCs, r => r.method == "StartMatch" && r.target == PhotonTargets.All && (int)r.args[0] == 1);
        Assert.Equal("Game", Scene);
        Assert.Equal("SNOW ARENA", GameInit.instance.arenaManager.ArenaName);
    }

    /// <summary>
    /// Of the two open rooms, the search joins the classic three-player one. The arena comes from
    /// the host's StartMatch argument and is saved into gamearena.
    /// </summary>
    [Fact]
    public void SearchJoinsAnOpenRoomOfTheSameModeAndSizeAndPlaysTheHostsArena()
    {
        PhotonHost.OpenRoom("battle", 6, new Hashtable { { "m", (int)GameMode.BATTLE } }, "X");
        var room = PhotonHost.OpenRoom("classic", 3, new Hashtable { { "m", (int)GameMode.CLASSIC } }, "Host");
        Start();
        Click("QuickMatch");
        Assert.Same(room, PhotonNetwork.room);
        Assert.False(PhotonNetwork.isMasterClient);
        PhotonHost.RemoteRPC(1, "StartMatch", 1);
        EngineHost.Frames(2);
        Assert.Equal("Game", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("gamearena"));
        Assert.Equal("SNOW ARENA", GameInit.instance.arenaManager.ArenaName);
    }

    /// <summary>
    /// Cancel disconnects and logs it. BATTLE presets are a random server, 6 players, a 30 second
    /// hit timer and 3 lives. An assigned ArenaID of 1 reads back as 0 while the other values are
    /// kept. The offline classic mode loads Game within one frame without connecting, with six
    /// cars.
    /// </summary>
    [Fact]
    public void CancelDisconnects_OfflineStartsAtOnce_PresetsAndSettingsAreKept()
    {
        Start();
        Click("QuickMatch");
        Click("CancelSearch");
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(0, PhotonNetwork.countOfRooms);
        Assert.Contains(EngineHost.Logs, l => l == "Disconnected From Photon");

        Game.Mode = GameMode.BATTLE;
        Assert.Equal(ServerMode.RANDOM, Game.Settings.Server);
        Assert.Equal((6, 30f, 3), (Game.Settings.MaxPlayers, Game.Settings.TimerHit, Game.Settings.Lives));
        Game.Settings = new GameSettings { ArenaID = 1, MaxPlayers = 4, TimerHit = 12f, Lives = 2 };
        Assert.Equal((4, 12f, 2, 0), (Game.Settings.MaxPlayers, Game.Settings.TimerHit, Game.Settings.Lives, Game.Settings.ArenaID));

        MultiplayerSystem.StartGame(GameMode.CLASSIC_OFFLAIN);
        EngineHost.Frames(1);
        Assert.Equal("Game", Scene);
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(6, Object.FindObjectsOfType<RCCCarControllerV2>().Length);
    }
}

public class OnlineMatchTests : GameTest
{
    /// <summary>
    /// Fills the quick-match room with two remote players, which moves this client into Game. The
    /// players are returned so tests can spawn their cars.
    /// </summary>
    static (PhotonPlayer ann, PhotonPlayer bob) ToGame()
    {
        Start();
        Click("QuickMatch");
        var ann = PhotonHost.Join("Ann");
        var bob = PhotonHost.Join("Bob");
        EngineHost.Frames(3);
        return (ann, bob);
    }

    /// <summary>
    /// This client's car starts at spawn 0. Loading stays incomplete until both remote cars arrive.
    /// Bob maps to ID 2, and an unknown player ID yields -2. Bob's car is sent toward spawn 2 and
    /// marked loaded. After Ann's car, the network IDs read 1, 2, 3, and six seconds later the
    /// targets are active.
    /// </summary>
    [Fact]
    public void EveryCarArrivesAtItsOwnSpawnAndTheMatchStartsWhenAllAreIn()
    {
        var (ann, bob) = ToGame();
        var mine = GameInit.instance.playerController;
        Assert.True(mine.GetComponent<PhotonView>().isMine);
        Assert.Equal(GameInit.instance.startPositions[0].transform.position, mine.transform.position);
        Assert.False(PlayersPool.instance.IsAllLoaded);
        Assert.Equal(2, PlayersPool.instance.GetID(bob.ID));
        Assert.Equal(-2, PlayersPool.instance.GetID(99));

        var bobCar = PhotonHost.InstantiateRemote(bob, "Prefabs/Vehicles/Jeep", Vector3.zero, Quaternion.identity).GetComponent<PlayerSync>();
        Assert.Equal(GameInit.instance.startPositions[2].transform.position, bobCar.correctPlayerPos);
        Assert.True(bobCar.playerCarController.playerData.player.IsLoaded);
        var annCar = PhotonHost.InstantiateRemote(ann, "Prefabs/Vehicles/Bus", Vector3.zero, Quaternion.identity).GetComponent<PlayerSync>();
        Assert.True(PlayersPool.instance.IsAllLoaded);
        Assert.Equal(new[] { 1, 2, 3 }, PlayersPool.instance.players.Select(p => p.player.networkID).ToArray());
        Assert.Equal(1, PlayersPool.instance.GetID(ann.ID));
        Assert.Equal("Ann", annCar.playerCarController.playerData.player.name);
        EngineHost.Seconds(6);
        Assert.True(GameInit.instance.IsTargetsActivated);
    }

    [Fact]
    public void SyncWritesAndReadsInOrder_GlidesOrSnaps_ALeaverLosesItsCar()
    {
        var (ann, bob) = ToGame();
        var annCar = PhotonHost.InstantiateRemote(ann, "Prefabs/Vehicles/Bus", Vector3.zero, Quaternion.identity).GetComponent<PlayerSync>();
        PhotonHost.InstantiateRemote(bob, "Prefabs/Vehicles/Jeep", Vector3.zero, Quaternion.identity);

        var mine = GameInit.instance.playerController;
        mine.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        mine.FrontLeftWheelCollider.steerAngle = 12;
        mine._rotationValueFL = 7;
        var sent = PhotonHost.Write(mine.GetComponent<PhotonView>());
        // The stream order is velocity, position, rotation, speed, front-left steer angle and
        // front-left wheel rotation. The reader must take values in this same order.
        Assert.Equal(new object[] { new Vector3(0, 0, 10), mine.transform.position, mine.transform.rotation, mine.speed, 12f, 7f }, sent);

        annCar.transform.position = Vector3.zero;
        // A target 10 units away is approached gradually, with z reaching 1 after one frame. The
        // 40 unit jump below lands exactly, so large gaps snap. Steer and wheel rotation go to the
        // front-right collider and rear-right wheel.
        PhotonHost.Read(annCar.photonView, new object[] { Vector3.zero, new Vector3(0, 0, 10), Quaternion.identity, 50f, 20f, 3f }, ann);
        EngineHost.Frames(1);
        Assert.Equal(1f, annCar.transform.position.z, 3);
        Assert.Equal(50f, annCar.playerCarController.speed);
        Assert.Equal(20f, annCar.playerCarController.FrontRightWheelCollider.steerAngle);
        Assert.Equal(3f, annCar.playerCarController._rotationValueRR);
        PhotonHost.Read(annCar.photonView, new object[] { Vector3.zero, new Vector3(0, 0, 40), Quaternion.identity, 0f, 0f, 0f }, ann);
        EngineHost.Frames(1);
        Assert.Equal(40f, annCar.transform.position.z, 3);

        // When Ann leaves, her car is tagged Destroyed, its UI marker is destroyed, and two
        // players remain alive.
        var marker = annCar.playerCarController.UIobjs[0];
        PhotonHost.Leave(ann);
        EngineHost.Frames(2);
        Assert.Equal("Destroyed", annCar.tag);
        Assert.False(marker);
        Assert.Equal(2, GameInit.instance.PlayersAlive);
    }

    /// <summary>
    /// Joining another host's room spawns no rigidbodies. Creating a room as master spawns six.
    /// </summary>
    [Fact]
    public void BoxesSpawnOnTheMasterOnly()
    {
        Scenes.Register();
        EngineHost.Scene("Demo", () => new GameObject("Demo").AddComponent<Demo2DJumpAndRun>());
        EngineHost.Load("Demo");
        PhotonHost.OpenRoom("r", 2, null, "Host");
        PhotonNetwork.ConnectToBestCloudServer("1");
        PhotonNetwork.JoinRoom("r");
        EngineHost.Frames(2);
        Assert.Empty(Object.FindObjectsOfType<Rigidbody>());
        PhotonNetwork.Disconnect();
        PhotonNetwork.ConnectToBestCloudServer("1");
        PhotonNetwork.CreateRoom("mine", new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
        EngineHost.Frames(2);
        Assert.Equal(6, Object.FindObjectsOfType<Rigidbody>().Length);
    }
}
