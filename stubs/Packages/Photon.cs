// Stand-in for Photon PUN classic: an in-process game server. Rooms, players, the callbacks by
// name to every active MonoBehaviour (dispatched a frame later, as PUN's handler does), RPCs,
// network instantiation from Resources and the view streams. PhotonHost is its host side, for
// example/ and tests only: other players join or leave, and their cars and RPCs arrive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Imitates PUN classic inside one process: rooms and the local player live in static fields of
    /// PhotonNetwork, and each connect, join, create or leave queues its callbacks by name, which
    /// PhotonHandler's Update hands to Engine.Broadcast on a later frame, so no callback runs
    /// during the call itself. Views get IDs counting up from 1 as they spawn, RPCs reach methods
    /// marked PunRPC by reflection, and PhotonHost plays the other clients by adding players,
    /// spawns, RPCs and stream data.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
public enum ServerConnection { MasterServer, GameServer, NameServer }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, none = 4 }
[Flags] public enum CloudRegionFlag { eu = 1, us = 2, asia = 4, jp = 8, au = 16, usw = 32, sa = 64, cae = 128, kr = 256, @in = 512, ru = 1024, rue = 2048 }

public static class ErrorCode
{
    public const int GameDoesNotExist = 32758;
    public const int NoRandomMatchFound = 32760;
    public const int GameClosed = 32764;
    public const int GameFull = 32765;
    public const int GameIdAlreadyExists = 32766;
}

public class PhotonPlayer
{
    public int ID { get; }
    public string NickName { get; set; } = "";
    internal PhotonPlayer(int id) { ID = id; }
    public override string ToString() => $"#{ID:00} '{NickName}'";
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
public class TypedLobbyInfo : TypedLobby { public int PlayerCount, RoomCount; }

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true, IsOpen = true, PublishUserId, CleanupCacheOnLeave = true;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class Room
{
    public string Name { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterID, lastActor;
    public int PlayerCount => players.Count;
    // Actor numbers count up from 1 in each room.
    internal PhotonPlayer NewPlayer(string name) => new PhotonPlayer(++lastActor) { NickName = name };
    /// <summary>A player goes; if it was the master, the lowest ID left takes over. True when it passed.</summary>
    internal bool Remove(PhotonPlayer p)
    {
        players.Remove(p);
        if (masterID != p.ID || players.Count == 0) return false;
        masterID = players.Min(x => x.ID);
        return true;
    }
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public bool IsInRoom => Room != null;
    public string Room { get; internal set; }
}

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public PhotonView photonView;
    public int timestamp;
}

public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int read;
    public bool isWriting { get; }
    public PhotonStream(bool write, object[] incoming = null) { isWriting = write; if (incoming != null) data.AddRange(incoming); }
    public void SendNext(object o) => data.Add(o);
    public object ReceiveNext() => data[read++];
    public object[] ToArray() => data.ToArray();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public ViewSynchronization synchronization = ViewSynchronization.UnreliableOnChange;
    internal int ownerID;
    // A scene object (owner 0) is the master client's.
    public bool isMine => !PhotonNetwork.connected || (ownerID == 0 ? PhotonNetwork.isMasterClient : ownerID == PhotonNetwork.player.ID);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.sentRPCs.Add((viewID, methodName, target, parameters));
        // Nothing leaves the process: every call is only recorded in sentRPCs, and only the All
        // targets, or MasterClient while the local player is master, run here and at once, whereas
        // PUN sends the others over the network and runs the ViaServer ones only when the server
        // echoes them back.
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient;
        if (here) PhotonNetwork.RunRPC(this, methodName, parameters);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

// Runs the queued callbacks each frame, as PUN's own handler object does.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update() => PhotonNetwork.Dispatch();
}

public static class PhotonNetwork
{
    static readonly List<Room> rooms = new List<Room>();
    static readonly List<(string name, object[] args)> queue = new List<(string, object[])>();
    internal static readonly List<(int view, string method, PhotonTargets target, object[] args)> sentRPCs = new List<(int, string, PhotonTargets, object[])>();
    static int nextViewID, nextRoom;
    static PhotonHandler handler;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1);
    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    public static bool isMasterClient => room != null && room.masterID == player.ID;
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.players.ToArray();
    public static CloudRegionCode CloudRegion { get; private set; } = CloudRegionCode.none;
    public static ServerConnection Server => room != null ? ServerConnection.GameServer : ServerConnection.MasterServer;
    public static string ServerAddress => connected ? "in-process:" + CloudRegion : "";
    /// <summary>
    /// Milliseconds since this app started, so unlike PUN's server time it is not shared between
    /// clients.
    /// </summary>
    public static int ServerTimestamp => (int)(Time.realtimeSinceStartup * 1000);
    public static int sendRate = 20, sendRateOnSerialize = 10;
    public static List<FriendInfo> Friends { get; } = new List<FriendInfo>();
    public static int countOfRooms => rooms.Count;
    public static int countOfPlayersInRooms => rooms.Sum(r => r.PlayerCount);
    public static int countOfPlayersOnMaster => connected && room == null ? 1 : 0;
    public static int countOfPlayers => countOfPlayersInRooms + countOfPlayersOnMaster;
    public static List<TypedLobbyInfo> LobbyStatistics => new List<TypedLobbyInfo> { new TypedLobbyInfo { PlayerCount = countOfPlayers, RoomCount = countOfRooms } };
    /// <summary>
    /// A fixed 1 while connected and 0 otherwise, whereas PUN measures the round trip to the
    /// server.
    /// </summary>
    public static int GetPing() => connected ? 1 : 0;

    internal static void Queue(string callback, params object[] args) => queue.Add((callback, args));
    internal static void Dispatch()
    {
        var now = queue.ToList();
        queue.Clear();
        foreach (var (name, args) in now) Engine.Broadcast(name, args);
    }

    static void EnsureHandler()
    {
        if (handler) return;
        var g = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(g);
        handler = g.AddComponent<PhotonHandler>();
    }

    /// <summary>
    /// Always picks eu, whereas PUN pings the regions and connects to the fastest one.
    /// </summary>
    public static bool ConnectToBestCloudServer(string gameVersion) => ConnectToRegion(CloudRegionCode.eu, gameVersion);
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (connected) return false;
        EnsureHandler();
        connected = true;
        CloudRegion = region;
        Queue("OnConnectedToPhoton");
        Queue("OnConnectedToMaster");
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connected || room != null) return false;
        insideLobby = true;
        Queue("OnJoinedLobby");
        Queue("OnReceivedRoomListUpdate");
        return true;
    }

    static bool Matches(Room r, Hashtable expected, byte max) =>
        r.IsOpen && r.IsVisible && r.PlayerCount < r.MaxPlayers && (max == 0 || r.MaxPlayers == max)
        && (expected == null || expected.All(e => Equals(r.CustomProperties[e.Key], e.Value)));

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!connected || room != null) return false;
        var r = rooms.FirstOrDefault(x => Matches(x, expectedCustomRoomProperties, expectedMaxPlayers));
        if (r == null) Queue("OnPhotonRandomJoinFailed", (object)new object[] { (short)ErrorCode.NoRandomMatchFound, "No match found" });
        else Enter(r, false);
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
    {
        if (!connected || room != null) return false;
        // A null name becomes room1, room2 and so on, whereas PUN's server assigns a unique name.
        roomName = roomName ?? "room" + (++nextRoom);
        if (rooms.Any(r => r.Name == roomName))
        {
            Queue("OnPhotonCreateRoomFailed", (object)new object[] { (short)ErrorCode.GameIdAlreadyExists, "A game with this name exists" });
            return true;
        }
        var created = new Room { Name = roomName, MaxPlayers = options.MaxPlayers, IsVisible = options.IsVisible, IsOpen = options.IsOpen, CustomProperties = options.CustomRoomProperties ?? new Hashtable() };
        rooms.Add(created);
        Enter(created, true);
        return true;
    }

    public static bool JoinRoom(string roomName, string[] expectedUsers = null)
    {
        if (!connected || room != null) return false;
        var r = rooms.FirstOrDefault(x => x.Name == roomName);
        if (r == null) Queue("OnPhotonJoinRoomFailed", (object)new object[] { (short)ErrorCode.GameDoesNotExist, "Game does not exist" });
        else if (!r.IsOpen || r.PlayerCount >= r.MaxPlayers) Queue("OnPhotonJoinRoomFailed", (object)new object[] { (short)(r.IsOpen ? ErrorCode.GameFull : ErrorCode.GameClosed), "Game closed or full" });
        else Enter(r, false);
        return true;
    }

    static void Enter(Room r, bool created)
    {
        insideLobby = false;
        player = r.NewPlayer(player.NickName);
        r.players.Add(player);
        if (created || r.players.Count == 1) r.masterID = player.ID;
        room = r;
        if (created) Queue("OnCreatedRoom");
        Queue("OnJoinedRoom");
    }

    public static void Disconnect()
    {
        if (!connected) return;
        if (room != null)
        {
            room.Remove(player);
            if (room.players.Count == 0) rooms.Remove(room);
            room = null;
        }
        player = new PhotonPlayer(-1) { NickName = player.NickName };
        connected = insideLobby = false;
        Queue("OnDisconnectedFromPhoton");
    }

    public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

    /// <summary>
    /// The group and data arguments are ignored and no other client is told, whereas PUN sends the
    /// spawn to the room and hands data to the view as its instantiation data.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null) =>
        Spawn(prefabName, position, rotation, player);

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        isMasterClient ? Spawn(prefabName, position, rotation, null) : null;

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName); return null; }
        var g = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (var v in g.GetComponentsInChildren<PhotonView>(true)) { v.viewID = ++nextViewID; v.ownerID = owner?.ID ?? 0; }
        var info = new PhotonMessageInfo { sender = owner, photonView = g.GetComponent<PhotonView>(), timestamp = ServerTimestamp };
        foreach (var b in g.GetComponents<UnityEngine.MonoBehaviour>()) Engine.Send(b, "OnPhotonInstantiate", info);
        return g;
    }

    internal static void RunRPC(PhotonView view, string method, object[] args)
    {
        foreach (var b in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetCustomAttribute<PunRPC>() != null);
            m?.Invoke(b, args);
        }
    }

    internal static void Reset()
    {
        rooms.Clear(); queue.Clear(); sentRPCs.Clear(); Friends.Clear();
        connected = insideLobby = false; room = null; handler = null; nextViewID = nextRoom = 0;
        player = new PhotonPlayer(-1);
        sendRate = 20; sendRateOnSerialize = 10;
    }

    // Host side.
    internal static IList<Room> Rooms => rooms;
}

/// <summary>The Photon stand-in's host side, for example/ and tests only.</summary>
public static class PhotonHost
{
    /// <summary>A room that another client opened, waiting in the lobby.</summary>
    public static Room OpenRoom(string name, byte maxPlayers, Hashtable properties, params string[] players)
    {
        var r = new Room { Name = name, MaxPlayers = maxPlayers, CustomProperties = properties ?? new Hashtable() };
        foreach (var n in players) r.players.Add(r.NewPlayer(n));
        r.masterID = r.players.FirstOrDefault()?.ID ?? 0;
        PhotonNetwork.Rooms.Add(r);
        if (PhotonNetwork.insideLobby) PhotonNetwork.Queue("OnReceivedRoomListUpdate");
        return r;
    }

    /// <summary>Another player joins the local player's room.</summary>
    public static PhotonPlayer Join(string nickName)
    {
        var p = PhotonNetwork.room.NewPlayer(nickName);
        PhotonNetwork.room.players.Add(p);
        PhotonNetwork.Queue("OnPhotonPlayerConnected", p);
        return p;
    }

    /// <summary>A player leaves the local player's room; the master role passes on.</summary>
    public static void Leave(PhotonPlayer p)
    {
        var r = PhotonNetwork.room;
        bool passed = r.Remove(p);
        PhotonNetwork.Queue("OnPhotonPlayerDisconnected", p);
        if (passed) PhotonNetwork.Queue("OnMasterClientSwitched", r.players.First(x => x.ID == r.masterID));
    }

    /// <summary>A remote player's PhotonNetwork.Instantiate arrives.</summary>
    public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) =>
        PhotonNetwork.Spawn(prefabName, position, rotation, owner);

    /// <summary>An RPC from another client runs on the local view with that ID.</summary>
    public static void RemoteRPC(int viewID, string method, params object[] args) =>
        PhotonNetwork.RunRPC(UnityEngine.Object.FindObjectsOfType<PhotonView>().First(v => v.viewID == viewID), method, args);

    public static IReadOnlyList<(int view, string method, PhotonTargets target, object[] args)> SentRPCs => PhotonNetwork.sentRPCs;

    /// <summary>Asks a view to write its state, as PUN does at each send.</summary>
    public static object[] Write(PhotonView view) => Serialize(view, new PhotonStream(true));

    /// <summary>Hands a view the state another client wrote.</summary>
    public static void Read(PhotonView view, object[] data, PhotonPlayer sender) =>
        Serialize(view, new PhotonStream(false, data), sender);

    static object[] Serialize(PhotonView view, PhotonStream stream, PhotonPlayer sender = null)
    {
        var info = new PhotonMessageInfo { sender = sender ?? PhotonNetwork.player, photonView = view, timestamp = PhotonNetwork.ServerTimestamp };
        foreach (var b in view.GetComponents<UnityEngine.MonoBehaviour>()) Engine.Send(b, "OnPhotonSerializeView", stream, info);
        return stream.ToArray();
    }
}
