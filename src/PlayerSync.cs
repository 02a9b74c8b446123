/*
 * Keeps each networked car in step with its owner. The owning client writes its velocity, pose,
 * speed, front steer angle and front-left wheel rotation on each serialization. Other clients
 * store these values with the arrival time, then in FixedUpdate move the remote car toward a
 * position extrapolated from that velocity and copy the wheel values onto its controller. Init
 * runs on network instantiation and wires the controller and rigidbody only in the Game scene;
 * until both are set, FixedUpdate and serialization do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(PhotonView))]
public class PlayerSync : Photon.MonoBehaviour
{
	public RCCCarControllerV2 playerCarController;
	Rigidbody playerRigidbody;

	/// <summary>
	/// Last received pose. It is set to the spawn point at instantiation, so a remote car has a
	/// sensible target before its first update.
	/// </summary>
	public Vector3 correctPlayerPos;
	public Quaternion correctPlayerRot;

	Vector3 currentVelocity;
	/// <summary>
	/// Time.time when the last update arrived, used to extrapolate by the elapsed time.
	/// </summary>
	float updateTime;

	//inputs
	float motorInput;
	float steerInput;
	float boostInput;
	int gear;
	bool changingGear;

	//outputs
	public float speed;
	float frontWheelAngle;
	float wheelSpeed;
	void Awake()
	{
	}

	void Start()
	{
	}
	public void FixedUpdate()
	{
		if (!playerCarController || !playerRigidbody)
		{
			return;
		}

		if (!photonView.isMine && Game.IsOnline)
		{
			// E.g. a received position (0,0,0), velocity (10,0,0) and 0.1 s since arrival give
			// (1,0,0).
			Vector3 estimatedPos = correctPlayerPos + (currentVelocity * (Time.time - updateTime));

			float distance = Vector3.Distance(transform.position, correctPlayerPos);
			// Distance is measured to the received position, not the estimate. Within 15 units the
			// car is blended, and farther away it snaps. In FixedUpdate, Time.deltaTime is the
			// fixed step, so a 0.02 step blends 0.1 of the way each step.
			if (distance < 15f)
			{
				transform.position = Vector3.Lerp(transform.position, estimatedPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
			}
			else
			{
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;

			}

			playerCarController.speed = speed;

			playerCarController.FrontLeftWheelCollider.steerAngle = frontWheelAngle;
			playerCarController.FrontRightWheelCollider.steerAngle = frontWheelAngle;


			// Only the front-left value is sent, so all four wheels get it.
			playerCarController._rotationValueFL = wheelSpeed;
			playerCarController._rotationValueFR = wheelSpeed;
			playerCarController._rotationValueRL = wheelSpeed;
			playerCarController._rotationValueRR = wheelSpeed;
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (!playerCarController || !playerRigidbody)
		{			
			return;
		}
		
		//Когда мы отправляем свои данные
		if (stream.isWriting)
		{
			// The read branch must take these values in this exact order and type.
			stream.SendNext(playerRigidbody.velocity);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			stream.SendNext(playerCarController.speed);
			stream.SendNext(playerCarController.FrontLeftWheelCollider.steerAngle);
			stream.SendNext(playerCarController._rotationValueFL);

		}
		//Если нам приходят данные от других игроков
		else
		{
			currentVelocity = (Vector3)stream.ReceiveNext();
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();

			speed = (float)stream.ReceiveNext();
			frontWheelAngle = (float)stream.ReceiveNext();
			wheelSpeed = (float)stream.ReceiveNext();
			updateTime = Time.time;

		}
	}

	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		Init();
		GameInit.instance.CreateClient(playerCarController, info.sender, photonView.isMine);
		// GetID maps the sender to a spawn slot. Its -2 for an unknown player is out of range for
		// startPositions.
		correctPlayerPos = GameInit.instance.startPositions[PlayersPool.instance.GetID(info.sender.ID)].transform.position;
		correctPlayerRot = GameInit.instance.startPositions[PlayersPool.instance.GetID(info.sender.ID)].transform.rotation;
	}


	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (SceneManager.GetActiveScene().name != "Game")
		{
			return;
		}

		// Every car's PlayerSync gets this callback. Only the one owned by the leaving player
		// removes its car and its first two UI objects.
		if (playerCarController.playerData.player.networkID == player.ID)
		{
			playerCarController.CarDestroy();
			Destroy(playerCarController.UIobjs[0]);
			Destroy(playerCarController.UIobjs[1]);
		}
	}

	void Init()
	{
		if (SceneManager.GetActiveScene().name != "Game")
		{
			return;
		}

		playerCarController = GetComponent<RCCCarControllerV2>();
		playerRigidbody = GetComponent<Rigidbody>();
		// Only the owner enables the camera and control. The view ID suffix makes the names of the
		// cars differ.
		if (Game.IsOnline)
		{
			if (photonView.isMine)
			{
				RCCCarCamera.instance.gameObject.SetActive(true);
				playerCarController.canControl = true;
			}
			gameObject.name = gameObject.name + photonView.viewID;
		}
		// These are global Photon settings, so each instance sets them again.
		PhotonNetwork.sendRate = 60;
		PhotonNetwork.sendRateOnSerialize = 60;
	}
}
