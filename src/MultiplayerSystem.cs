/*
 * Runs Photon matchmaking for online games and starts the match on every client. StartGame stores
 * the mode, then either loads the Game scene offline or connects. Once on the master server, the
 * client joins the lobby, and each room list update while it is not in a room tries a random join
 * filtered by mode and player count. A failed random join creates a matching room instead. Every
 * join, creation or player change re-checks the room; when the master client sees it full, it
 * closes the room and sends StartMatch to all clients.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiplayerSystem : MonoBehaviour
{
	public enum RoomTask
	{
		CREATE,
		JOIN
	}

	/// <summary>
	/// Set by the first Awake. A later copy destroys its whole GameObject.
	/// </summary>
	public static MultiplayerSystem instance;
	PhotonView photonView;
	/// <summary>
	/// Photon only matches clients that send the same version string, so builds with a different
	/// identifier or version never share rooms.
	/// </summary>
	private static string GameVersion
	{
		get
		{
			return Application.identifier + Application.version;
		}
	}

	[ContextMenu("TEST")]
	public void TEST()
	{
		print(Enum.GetNames(typeof(CloudRegionFlag)).Length);
		foreach (var t in Enum.GetNames(typeof(CloudRegionFlag)))
		{
			print(t);
		}
	}

	void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			if (instance != this)
			{
				Destroy(gameObject);
			}
		}
		Init();
	}

	public static void StartGame(GameMode mode, GameSettings settings = null)
	{
		Game.Mode = mode;
		// Read after the Mode setter has stored its preset, so for the three preset modes Server
		// is the value that preset wrote.
		switch (Game.Settings.Server)
		{
			case ServerMode.OFFLAIN:
				SceneManager.LoadScene("Game");
				break;
			case ServerMode.RANDOM:
				ConnectToPhoton();
				break;
			case ServerMode.CUSTOM_CREATE:
				// The given settings are stored before connecting. On null, nothing connects.
				if (settings != null)
				{
					Game.Settings = settings;
					ConnectToPhoton();
				}
				else
				{
					Debug.Log("Custom game settings does not set");
				}
				break;
			case ServerMode.CUSTOM_SEARCH:
				if (settings != null)
				{
					Game.Settings = settings;
					ConnectToPhoton();
				}
				else
				{
					Debug.Log("Custom game settings does not set");
				}
				break;
		}
	}

	public static void Cancel()
	{
		PhotonNetwork.Disconnect();
	}

	void Init()
	{
		photonView = this.gameObject.GetComponent<PhotonView>();
		// This view only carries RPCs such as StartMatch, so it sends no continuous state. A
		// missing PhotonView makes this line throw.
		photonView.synchronization = ViewSynchronization.Off;
	}

	static void ConnectToPhoton()
	{
		// none means no region was chosen, so the region with the best ping is used. The CLASSIC
		// and BATTLE presets store none.
		if (Game.Settings.CloudRegion == CloudRegionCode.none)
			PhotonNetwork.ConnectToBestCloudServer(GameVersion);
		else
			PhotonNetwork.ConnectToRegion(Game.Settings.CloudRegion, GameVersion);
	}
	static void JoinLobby()
	{
		PhotonNetwork.JoinLobby();
	}

	static void CreateRoom(string name, int count, string[] lobbyProps = null, Hashtable props = null, bool isPrivat = false)
	{
		// Convert.ToByte throws for counts above 255 or below 0. Leaving players' cached events
		// stay in the room. The lobby properties expose those keys so random joins can filter on
		// them.
		RoomOptions roomOptions = new RoomOptions()
		{
			MaxPlayers = Convert.ToByte(count),

			PublishUserId = true,

			IsVisible = !isPrivat,

			CleanupCacheOnLeave = false,
			CustomRoomPropertiesForLobby = lobbyProps,
			CustomRoomProperties = props
		};
		PhotonNetwork.CreateRoom(name, roomOptions, TypedLobby.Default);
	}

	static void JoinRoom(string RoomName, string[] expectedUsers = null)
	{
		PhotonNetwork.JoinRoom(RoomName, expectedUsers);
	}


	/// <summary>
	/// The key m holds the mode number both as the join filter and as the new room's lobby-visible
	/// property, so a room created here is found by later searches for the same mode.
	/// </summary>
	void RandomRoom(RoomTask task)
	{
		print("AutoSearch Random Rooms...");
		var props = new string[] { "m" };

		var expectedProps = new Hashtable
		{
			{ "m", (int)Game.Mode }
        };

		switch (task)
		{
			case RoomTask.JOIN:
				// Matches only rooms whose m equals this mode and whose maximum equals the
				// setting, e.g. 3 for CLASSIC or 6 for BATTLE.
				PhotonNetwork.JoinRandomRoom(expectedProps, Convert.ToByte(Game.Settings.MaxPlayers));// search options
				break;
			case RoomTask.CREATE:
				// A null name lets the server pick the room name.
				CreateRoom(null, Game.Settings.MaxPlayers, props, expectedProps);
				break;
		}
	}

	void PrintNetworkStatistics()
	{
		print("PhotonNetwork.countOfPlayers-" + PhotonNetwork.countOfPlayers+"\n"+
	"PhotonNetwork.countOfPlayersInRooms-"+PhotonNetwork.countOfPlayersInRooms+ "\nPhotonNetwork.countOfPlayersOnMaster-"+ PhotonNetwork.countOfPlayersOnMaster + "\nPhotonNetwork.countOfRooms-"+ PhotonNetwork.countOfRooms +"\n"+
	"PhotonNetwork.ServerAddress-"+ PhotonNetwork.ServerAddress+ "\nPhotonNetwork.LobbyStatistics.Count-"+PhotonNetwork.LobbyStatistics.Count + "\nPhotonNetwork.Server-"+PhotonNetwork.Server+ "\nPhotonNetwork.ServerTimestamp-"+PhotonNetwork.ServerTimestamp+ "\nPhotonNetwork.sendRate-"+ PhotonNetwork.sendRate + "\nPhotonNetwork.sendRateOnSerialize-" + PhotonNetwork.sendRateOnSerialize+"\nPhotonNetwork.CloudRegion-"+PhotonNetwork.CloudRegion+"\nPhotonNetwork.GetPing()-"+ PhotonNetwork.GetPing()
		);
	}
	void CheckPlayers()
	{
		// Only the master client starts, and only when the room is exactly full; with CLASSIC's 3
		// players, the third arrival triggers it. This also runs after a player leaves, when the
		// count has dropped.
		if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == PhotonNetwork.room.MaxPlayers)
		{
			StartMatchByHost();
		}
	}

	void StartMatchByHost()
	{
		print("Start Match By Host");
		// Closing the room first keeps further players from joining while clients load.
		PhotonNetwork.room.IsOpen = false;
		// PhotonTargets.All includes the host, so it loads through the same RPC. The arena comes
		// from the host's own prefs.
		photonView.RPC("StartMatch", PhotonTargets.All, PlayerPrefs.GetInt("gamearena"));
	}

	[PunRPC]
	void StartMatch(int arenaID)
	{
		// Kept where the Game scene reads its arena, so every client plays the host's one.
		PlayerPrefs.SetInt("gamearena", arenaID);
		PhotonNetwork.LoadLevel("Game");
	}

	void OnConnectedToPhoton()
	{
		print("Connected To Photon");

	}

	void OnFailedToConnectToPhoton()
	{
		print("Failed To Connect To Photon");

	}

	void OnDisconnectedFromPhoton()
	{
		print("Disconnected From Photon");

	}

	void OnConnectedToMaster()
	{
		print("Connected To Master");
		// The stored nickname and the Photon player ID are joined with no separator.
		PhotonNetwork.playerName = PlayerPrefs.GetString("nickname") + PhotonNetwork.player.ID;
		JoinLobby();
	}

	void OnJoinedLobby()
	{
		print("Joined lobby!");
	}
	void OnReceivedRoomListUpdate()
	{

		PrintNetworkStatistics();

		print("OnReceivedRoomListUpdate");

		// Room list updates keep arriving, so this guard stops new join attempts once the client
		// is in a room. The custom modes start no search here.
		if (!PhotonNetwork.inRoom)
		{
			switch (Game.Settings.Server)
			{
				case ServerMode.RANDOM:
					RandomRoom(RoomTask.JOIN);
					break;
				case ServerMode.CUSTOM_CREATE:
					break;
				case ServerMode.CUSTOM_SEARCH:
					break;
            }
			
		}
	}
	void OnCreatedRoom()
	{
		print("OnCreatedRoom");
		CheckPlayers();
	}

	void OnPhotonCreateRoomFailed()
	{

	}
	void OnJoinedRoom()
	{
		print("OnJoinedRoom");
		CheckPlayers();
	}
	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		print("OnPhotonJoinRoomFailed");

		// codeAndMsg holds the error code at index 0 and the message at index 1.
		int errorCode = Convert.ToInt32(codeAndMsg[0]);
		switch (errorCode)
		{
			case ErrorCode.GameDoesNotExist:										//32758
				print("Room does not exist.");
				break;
			default:
				print(codeAndMsg[1].ToString());
				break;
		}
	}
	void OnPhotonRandomJoinFailed()
	{
		print("OnPhotonRandomJoinFailed");
		// No open room matched, so this client creates one with the same filter and waits for
		// others.
		RandomRoom(RoomTask.CREATE);
	}
	public void OnUpdatedFriendList()
	{
		print("Found " + PhotonNetwork.Friends.Count + " freiends");
		foreach (var f in PhotonNetwork.Friends)
		{
			print("Friend info\nname: " + f.Name + "\nnetwork status: " + (f.IsOnline ? "online" : "offline") + "\ngame status: " + (f.IsInRoom ? "In Game" : "In Menu") + "\nroom name:" + f.Room);
		}
	}


	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		print("OnPhotonPlayerConnected");
		CheckPlayers();
	}
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		print("OnPhotonPlayerDisconnected");
		CheckPlayers();
	}
}
