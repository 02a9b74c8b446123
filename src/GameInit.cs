using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Game scene up: the arena kept as "gamearena", then the cars at its spawn points. Offline
/// it places the player's car and bots; online the player's car goes through PhotonNetwork and every
/// car's PlayerSync hands it to CreateClient. Once all are in, the match starts.
/// </summary>
public class GameInit : MonoBehaviour
{
	public static GameInit instance;

	private const string pathVehicles = "Prefabs/Vehicles/";
	private const string pathArenas = "Prefabs/Arenas/";

	// UIobjs[0], the car's marker under the arrows, and UIobjs[1], its name above the car.
	public GameObject arrowPrefab;
	public GameObject labelPrefab;

	public ArenaManager arenaManager;
	public GameObject[] startPositions;
	public GameObject mapCenter;

	public float TimerSec;
	public int numberOfPlayers;

	public Transform playerTransform;
	public RCCCarControllerV2 playerController;
	public Rigidbody playerRigid;
	public PlayerData playerData;

	public bool IsTargetsActivated;
	public List<GameObject> targets = new List<GameObject>();
	public List<RCCCarControllerV2> targetsCarController = new List<RCCCarControllerV2>();

	void Awake()
	{
		instance = this;
		TimerSec = Game.Settings.TimerHit;
		numberOfPlayers = Game.Settings.MaxPlayers;

		GameObject arena = Instantiate(Load(ASSETBUNDLES.KeyArenas, pathArenas, ContentManager.Arenas[PlayerPrefs.GetInt("gamearena")].name));
		arenaManager = arena.GetComponent<ArenaManager>();
		startPositions = arenaManager.positions;
		mapCenter = arenaManager.mapCenter;

		string car = ContentManager.Cars[PlayerPrefs.GetInt("selectcar")];
		if (Game.IsOnline)
		{
			Transform start = startPositions[PlayersPool.instance.GetID(PhotonNetwork.player.ID)].transform;
			PhotonNetwork.Instantiate(pathVehicles + car, start.position, start.rotation, 0);
			return;
		}

		List<string> bots = ContentManager.CarsUnique().Values.ToList();
		for (int i = 0; i < numberOfPlayers; i++)
		{
			string name = i == 0 ? car : bots[Random.Range(0, bots.Count)];
			Transform start = startPositions[i].transform;
			GameObject vehicle = Instantiate(Load(ASSETBUNDLES.KeyCars, pathVehicles, name), start.position, start.rotation);
			CreateClient(vehicle.GetComponent<RCCCarControllerV2>(), i + 1, i == 0 ? PlayerPrefs.GetString("nickname") : "Bot " + i, i == 0);
		}
	}

	/// <summary>
	/// From the bundle, or from Resources when ASSETBUNDLES is set so.
	/// </summary>
	private static GameObject Load(string bundle, string folder, string name)
	{
		return ASSETBUNDLES.LoadType == ASSETBUNDLES.LOADTYPE.STREAMING_ASSETS ? ASSETBUNDLES.LoadAsset<GameObject>(bundle, name) : Resources.Load<GameObject>(folder + name);
	}

	public void CreateClient(RCCCarControllerV2 controller, PhotonPlayer sender, bool isMine)
	{
		CreateClient(controller, sender.ID, isMine ? PlayerPrefs.GetString("nickname") : sender.NickName, isMine);
	}

	private void CreateClient(RCCCarControllerV2 controller, int networkID, string name, bool isMine)
	{
		PlayerData data = new PlayerData();
		data.player.name = name;
		data.player.networkID = networkID;
		data.player.Lives = Game.Settings.Lives;
		data.vehicle.name = controller.name;
		controller.playerData = data;
		PlayersPool.instance.Add(data);
		PlayersPool.instance.OnLoaded(networkID);

		controller.UIobjs = new GameObject[] { Instantiate(arrowPrefab, UIManager.main.arrowsParent.transform), Instantiate(labelPrefab, controller.transform) };
		Text label = controller.UIobjs[1].GetComponentInChildren<Text>();
		if (label) label.text = name;

		if (isMine)
		{
			playerTransform = controller.transform;
			playerController = controller;
			playerRigid = controller.GetComponent<Rigidbody>();
			playerData = data;
			controller.canControl = true;
			controller.restartDashBoard = true;
			controller.enableBar = true;
			controller.HealthBar = UIManager.main.healthBar.GetComponent<Scrollbar>();
			RCCCarCamera.instance.RefreshCamera();
		}

		RefreshTargets();
		if (PlayersPool.instance.IsAllLoaded)
			UIManager.main.StartMatch();
	}

	public void RefreshTargets()
	{
		targetsCarController = FindObjectsOfType<RCCCarControllerV2>().ToList();
		targets = targetsCarController.Where(x => x.tag != "Destroyed").Select(x => x.gameObject).ToList();
	}

	public int PlayersAlive
	{
		get { return FindObjectsOfType<RCCCarControllerV2>().Count(x => x.tag != "Destroyed"); }
	}
}
