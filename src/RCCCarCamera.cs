/*
 * A chase camera for the player car, run each LateUpdate. It eases its yaw and height toward the
 * car, turns to face the car's rear when the car reverses, widens the field of view with speed and
 * rolls with sideways slide. Awake keeps one shared instance, and Start must run Init first
 * because the follow step needs the camera and the motion blur. Other code changes the target,
 * through GameInit or a repeating random switch, and changes cameraPosition, which SlowMotion sets
 * for a short slow-motion drift before restoring normal follow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class RCCCarCamera : MonoBehaviour {

    //Target Located Player
    public Transform playerTransform;
    public Rigidbody playerRigidbody;

    public RCCCarControllerV2 playerController;

    public float distance = 6f;
    public float height = 2f;
    public float heightOffset = 0.75f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    //Clamp FOV while accelerating.
    public float minimumFOV = 50;
    public float maximumFOV = 70;

	public float maximumTilt = 15f;

	/// <summary>
	/// Roll that follows the car's sideways speed, capped at 35 degrees here and at 10 degrees when
	/// it is applied.
	/// </summary>
	float tiltAngle;

	/// <summary>
	/// Step used by the damping lerps; it is a fixed 0.01 whenever the time scale is not exactly 1.
	/// </summary>
	float deltaTime;

	public static RCCCarCamera instance = null;
	private UnityEngine.Camera mainCamera;

    public CameraPosition cameraPosition;
    public enum CameraPosition { FOLLOW_TARGET, SLOW_MOTION, GAME_PAUSED }
    public bool enableSlowMotion = true;
    public MotionBlur MB;

    public bool cameraViewBoom;

    public bool ChangeCamTarget;
    public float ChangeTargetTime;
	private float defaultHeight;
    //Assigning required variables.
    void Awake()
    {
        // The first camera to wake keeps the static slot; a later one removes only this component,
        // not its GameObject.
        if (!instance)
            instance = this;
        else
        {
            if (instance != this)
                Destroy(this);
        }
    }

    void Start()
    {
        Init();
    }
		
    //Camera Movenemets.
    void LateUpdate()
    {
        CameraFolow();
    }

    private void Init() {
		MB = GetComponent<MotionBlur> ();
		deltaTime = Time.deltaTime;
		mainCamera = GetComponent<UnityEngine.Camera>();
    }

    public void CameraFolow()
    {
		// rigidbody is null? No need to refresh.
		if (!playerTransform || !playerRigidbody)
            return;
		
        //Player Velocity for camera direction.
        float playerVelocity = playerRigidbody.transform.InverseTransformDirection(playerRigidbody.velocity).z * 3f;
		//Forward view if backward with slow speed or moving forward.
		float wantedRotationAngle = playerTransform.eulerAngles.y;

		//Camera Height
		float wantedHeight = playerTransform.position.y + height;

		//Camera Forward
		float myRotationAngle = transform.eulerAngles.y;

		//Camera Height
		float myHeight = transform.position.y;

        if (playerVelocity < -2f)
        {
            wantedRotationAngle = playerTransform.eulerAngles.y + 180f;
        }

        if (Time.timeScale == 1)
		    deltaTime = Time.deltaTime;
		else
			deltaTime = 0.01f;

		//Damping when view is changed
		myRotationAngle = Mathf.LerpAngle (myRotationAngle, wantedRotationAngle, rotationDamping * deltaTime);
		myHeight = Mathf.Lerp (myHeight, wantedHeight, heightDamping * deltaTime);

		//Rotation to Quaternion.
		Quaternion newRotationQua = Quaternion.Euler (0, myRotationAngle, 0);

        switch (cameraPosition) {
           
            case CameraPosition.FOLLOW_TARGET:
				deltaTime = Time.deltaTime;
                //Normal follow
				transform.position = playerTransform.position;
				// Puts the camera `distance` behind the car along the damped yaw, then replaces
				// its height with the damped height.
				transform.position -= newRotationQua * Vector3.forward * distance;
                transform.position = new Vector3(transform.position.x, myHeight + defaultHeight, transform.position.z);
                break;
            case CameraPosition.SLOW_MOTION:
                //Fine follow when slowmotion
                SlowMotionCamera(playerTransform, Mathf.Lerp(0.05f, 0.001f, Vector3.Distance(GameInit.instance.mapCenter.transform.position, playerTransform.position) / 100), 12f, 55f, new Vector3(3f, 1f, -3f), Vector3.right);
                break;
            case CameraPosition.GAME_PAUSED:
                SlowMotionCamera(playerTransform, 0.01f, 20f, 7f, new Vector3(3f, 1f, -3f), Vector3.right);
                break;
        }

        //Fixed targets LookAt.
        transform.LookAt(new Vector3(playerTransform.position.x, playerTransform.position.y + heightOffset, playerTransform.position.z));

		//Tilt when rotate while skidding.
			tiltAngle = Mathf.Lerp (tiltAngle, Mathf.Clamp (-playerTransform.InverseTransformDirection (playerRigidbody.velocity).x, -35f, 35f), Time.deltaTime * 2f);

		//Lerping field of view for more speed.
		mainCamera.fieldOfView = Mathf.Lerp (minimumFOV, maximumFOV, playerRigidbody.velocity.magnitude * 3f / 150f);

		// Applied after LookAt, so the roll replaces the z angle that LookAt set.
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp (tiltAngle, -10f, 10f));

    }

    public void RefreshCamera() {
        // Takes the current player from GameInit and points RCCCamManager at the same transform.
        playerTransform = GameInit.instance.playerTransform;
        playerController = GameInit.instance.playerController;
        playerRigidbody = GameInit.instance.playerRigid;

        RCCCamManager.instance.target = playerTransform;
    }
    public void AutoChangeCameraTarget()
    {
        // Each run of the coroutine calls this method again, so target switches repeat every
        // ChangeTargetTime seconds of real time.
        StartCoroutine(AutoChangeTarget(ChangeTargetTime));
    }

    IEnumerator AutoChangeTarget(float time)
    {
        yield return new WaitForSecondsRealtime(time);

        ChangeTarget(null);

        AutoChangeCameraTarget();
    }

    /// <summary>
    /// The outgoing controller's dashboard and bar are turned off first. A null car picks a random
    /// target only when more than one player is alive; with exactly one alive it calls Finish and
    /// keeps the old target.
    /// </summary>
    private void ChangeTarget(GameObject car = null)
    {
        cameraViewBoom = false;
        playerController.restartDashBoard = false;
        playerController.enableBar = false;
        if (car == null) {
            GameInit.instance.RefreshTargets();

            if (GameInit.instance.PlayersAlive > 1) {
                playerTransform = GameInit.instance.targets[UnityEngine.Random.Range(0, GameInit.instance.targets.Count)].transform;
            }
            else if (GameInit.instance.PlayersAlive == 1)
            {
                UIManager.main.Finish();
                return;
            }
            else
                return;
        }
        else playerTransform = car.transform;

        playerController = playerTransform.GetComponent<RCCCarControllerV2>();

        playerController.restartDashBoard = true;
         
        playerController.enableBar = true;

        if (GameInit.instance.PlayersAlive > 1)
        {
            // With one player left, the controller keeps whatever HealthBar it already had.
            playerController.HealthBar = UIManager.main.healthBar.GetComponent<Scrollbar>();
        }
        playerController.HealthBar.size = playerController.size;
        radar.instance.FollowTarget(playerTransform);

        UIManager.main.CameraSettingsStandart();
    }

    public void onChangeSoundVolume()
    {
        // Applies the volume setting to each tracked car's maximum volume and to the minDistance
        // of its skid and engine sounds.
        foreach (RCCCarControllerV2 controller in GameInit.instance.targetsCarController)
        {
            controller.maxSoundVolume = AudioManager.VolumeSound;
            if (controller.skidSound)
                controller.skidSound.minDistance = AudioManager.VolumeSound;

            if (controller.engineSound)
                controller.engineSound.minDistance = AudioManager.VolumeSound;
        }
    }

    public void SlowMotion()
    {
        if (enableSlowMotion)
            StartCoroutine(SlowMotionNumerator());
    }

    public IEnumerator SlowMotionNumerator()
    {

        cameraPosition = CameraPosition.SLOW_MOTION;

        // Releases held mobile inputs, so no pedal or arrow stays pressed while the UI is hidden.
        if (playerController.mobileController)
        {
            playerController.gasPedalUI.pressing = false;
            playerController.brakePedalUI.pressing = false;
            playerController.leftArrowUI.pressing = false;
            playerController.rightArrowUI.pressing = false;
            playerController.gasPedalUI.pressing = false;
        }
        UIManager.main.ActiveUI(0 , false);
        // WaitForSeconds uses scaled time, so at 0.2 the 0.8 second wait below lasts about 4 real
        // seconds.
        Time.timeScale = 0.2f;

        if (GameInit.instance)
        {
            MB.enabled = true;
        }

        foreach (RCCCarControllerV2 controller in GameInit.instance.targetsCarController)
        {
            // Hides each car's first UI object during slow motion; it is shown again after the
            // wait.
            if (controller.UIobjs[0])
            {
                controller.UIobjs[0].SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.8f);

        cameraPosition = CameraPosition.FOLLOW_TARGET;

        foreach (RCCCarControllerV2 controller in GameInit.instance.targetsCarController)
        {
            if (controller.UIobjs[0])
            {
                controller.UIobjs[0].SetActive(true);
            }
        }
        MB.enabled = false;
        UIManager.main.OnChangeCarCameraSettings();
        Time.timeScale = 1f;
        UIManager.main.ActiveUI(0, true);
    }

    /// <summary>
    /// Moves the camera by track times speed in world space on each call, with no scaling by frame
    /// time. Beyond maxDist the track becomes the side axis times track.x, so (3,1,-3) becomes
    /// (3,0,0) and the camera slides only sideways.
    /// </summary>
    public void SlowMotionCamera(Transform currentTarget , float slowMotionSpeed , float maxDist , float maxYAxis , Vector3 track , Vector3 sideAfterAchievMaxDist)
    {
        float currentDist = Vector3.Distance(currentTarget.transform.position, gameObject.transform.position);

        if (currentDist > maxDist)
        {
            track = sideAfterAchievMaxDist * track.x;
        }

        transform.Translate (track * slowMotionSpeed, Space.World);
    }
}
