using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A car in this game's own version: no driving here, but the match rules. While the targets are
/// on, the hit timer runs; a hit on another car scores for the faster car and restarts its timer,
/// and costs the car hit health and a step of damage on each hinge part. A timer run out or health
/// gone costs a life, and the last life destroys the car.
/// </summary>
public class RCCCarControllerV2 : MonoBehaviour
{
	public WheelCollider FrontLeftWheelCollider;
	public WheelCollider FrontRightWheelCollider;

	public float speed;
	public float _rotationValueFL, _rotationValueFR, _rotationValueRL, _rotationValueRR;

	public PlayerData playerData;
	public GameObject[] UIobjs = new GameObject[2];
	public bool canControl;
	public List<Rigidbody> hjRbs = new List<Rigidbody>();
	public bool isBoom;

	// The camera's distance, height and angle for this car.
	public float CamSetD = 6f;
	public float CamSetH = 2f;
	public float CamSetA = 0.75f;

	public bool restartDashBoard;
	public bool enableBar;
	public Scrollbar HealthBar;
	// Health, from 1 down to 0.
	public float size = 1f;
	// Health lost for each unit of impact speed.
	public float damagePerImpact = 0.01f;

	public float maxSoundVolume = 1f;
	public AudioSource skidSound;
	public AudioSource engineSound;

	public bool mobileController;
	public RCCUIController gasPedalUI;
	public RCCUIController brakePedalUI;
	public RCCUIController leftArrowUI;
	public RCCUIController rightArrowUI;

	public float carTimeTimer;

	Rigidbody rigid;

	void Awake()
	{
		rigid = GetComponent<Rigidbody>();
	}

	void Update()
	{
		if (!GameInit.instance || tag == "Destroyed")
			return;

		// A remote car's speed comes from its owner through PlayerSync.
		if (canControl || !Game.IsOnline)
			speed = rigid.velocity.magnitude * 3.6f;

		if (!GameInit.instance.IsTargetsActivated)
			return;

		carTimeTimer += Time.deltaTime;
		if (restartDashBoard)
			UIManager.main.DefineCurCarTimer(this);
		if (enableBar && HealthBar)
			HealthBar.size = size;

		if (GameInit.instance.TimerSec > 0 && carTimeTimer >= GameInit.instance.TimerSec)
			LoseLife();
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!GameInit.instance || !GameInit.instance.IsTargetsActivated || tag == "Destroyed")
			return;

		RCCCarControllerV2 other = collision.gameObject.GetComponentInParent<RCCCarControllerV2>();
		// Each car gets the collision; only the faster one acts on it.
		if (!other || other == this || other.tag == "Destroyed" || other.speed >= speed)
			return;

		int impact = (int)collision.relativeVelocity.magnitude;
		playerData.player.scores += impact;
		carTimeTimer = 0;
		if (this == GameInit.instance.playerController)
			UIManager.main.ScoresAnimation("HIT", impact, 1f);

		other.TakeHit(impact);
	}

	void TakeHit(float impact)
	{
		size -= impact * damagePerImpact;
		foreach (FinishHingeJoint part in GetComponentsInChildren<FinishHingeJoint>())
			part.DamageSystem();
		if (size <= 0)
			LoseLife();
	}

	void LoseLife()
	{
		playerData.player.Lives--;
		if (playerData.player.Lives > 0)
		{
			carTimeTimer = 0;
			size = 1f;
			return;
		}
		CarDestroy();
	}

	public void CarDestroy()
	{
		if (tag == "Destroyed")
			return;

		tag = "Destroyed";
		isBoom = true;
		canControl = false;
		GameInit.instance.RefreshTargets();
		RCCCarCamera.instance.SlowMotion();

		if (this == GameInit.instance.playerController)
			RCCCarCamera.instance.AutoChangeCameraTarget();
		else if (GameInit.instance.playerController.tag != "Destroyed" && GameInit.instance.PlayersAlive == 1)
			UIManager.main.FinishLast();
	}
}
