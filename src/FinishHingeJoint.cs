/*
 * Controls one detachable car part hung on a hinge joint. Awake locks the hinge shut, keeps its
 * original limits, and in the Menu scene registers the part's rigidbody with the parent
 * RCCCarControllerV2. Each outside call to DamageSystem moves the part one damage stage further,
 * from swinging hinge to breakable joint to fully detached. Outside the Menu scene, once the
 * controller's isBoom flag is set, Update starts CrashCarAfterBoom, which unparents the part,
 * lifts it, randomizes its rotation and schedules its destruction. Both paths read
 * CarControlScript, so the part must sit under such a controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class FinishHingeJoint : MonoBehaviour {
	HingeJoint HJ;
	private JointLimits limit;
    private float startMin;
    private float startMax;
	private float speedBoom;
	private int damageLevel = 0;
	public Collider[] ignorColliders;
	MeshCollider MC;
	public bool isWings;
	public bool isCrashed = false;
	public bool AlwaysOnCar;
	private RCCCarControllerV2 CarControlScript;
	private Rigidbody rb;

	void Awake() 
	{
		rb = gameObject.GetComponent<Rigidbody>();
		CarControlScript = gameObject.GetComponentInParent<RCCCarControllerV2>();
		if(SceneManager.GetActiveScene().name == "Menu"){
			CarControlScript.hjRbs.Add(rb);
		}
        damageLevel = 0;
		HJ = gameObject.GetComponent<HingeJoint>();
        // The original limits are kept so that damage stage 0 can restore them after the range is
        // zeroed below.
        startMin = HJ.limits.min;
        startMax = HJ.limits.max;
        limit.min = 0;
		limit.max = 0;
		HJ.limits = limit;
		if(isWings)
		{
			MC = gameObject.GetComponent<MeshCollider>();
			// Wings start as triggers and only become solid colliders when the crash coroutine
			// runs.
			MC.isTrigger = true;
		}
		foreach (Collider col in ignorColliders)
		{
			// Both the listed colliders and this object need MeshCollider components for this
			// pairing.
			Physics.IgnoreCollision(col.GetComponent<MeshCollider>(), gameObject.GetComponent<MeshCollider>());
		}
		// Upward push in world units per second, used by CrashCarAfterBoom and lowered by one on
		// each run.
		speedBoom = 45;
	}

	void OnCollisionEnter(Collision collision) 
	{
	}

	private void OnTriggerEnter(Collider collider)
	{
	}
	void Update()
	{
		if(SceneManager.GetActiveScene().name == "Menu")
		{
			return;
		}
		// Runs once the controller's isBoom flag is set, restarting the coroutine each frame
		// until isCrashed is set.
		if (CarControlScript.isBoom && isCrashed == false)
        {
            StartCoroutine("CrashCarAfterBoom");
        }
	}
    public void DamageSystem()
    {
		if(SceneManager.GetActiveScene().name == "Menu" || !CarControlScript || CarControlScript.tag == "Destroyed")
		{
			return;
		}
        if (!isCrashed)
        {
            // Stage 0 restores the saved swing range, stage 1 makes the joint breakable above
            // force 150, and stage 2 or higher detaches the part; parts marked AlwaysOnCar never
            // leave stage 1, so they stay attached.
            switch (damageLevel)
            {
                case 0:
                    limit.min = startMin;
                    limit.max = startMax;
                    HJ.limits = limit;
                damageLevel++;
                    break;
                case 1:

                    if (!AlwaysOnCar)
                    {
					rb.interpolation = RigidbodyInterpolation.Interpolate;
					HJ.breakForce = 150;
                        damageLevel++;
                        }
                    break;
                default:
                rb.maxAngularVelocity = 0;
					transform.SetParent(null);
					Destroy(HJ);
					// Removing this component means later damage calls no longer reach the
					// detached part.
					Destroy(this);
					break;
            }
        }
    }
    public IEnumerator CrashCarAfterBoom()
	{
		if(HJ)
		{
			Destroy(HJ);
		}
		if (isWings)
		{
			MC.isTrigger = false;
		}
		transform.SetParent(null);
		// The push is scaled by this frame's deltaTime: 45 units per second at 0.02 s moves the
		// part 0.9 units.
		transform.Translate(new Vector3(0, speedBoom, 0) *Time.deltaTime, Space.World);
		speedBoom--;

		yield return new WaitForSeconds(0.5f);
		transform.localRotation = new Quaternion(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359), 1);
		// Setting isCrashed stops Update from starting the coroutine again.
		isCrashed = true;
		Destroy(gameObject, 5f);
		Destroy(this);

	}
    

}
