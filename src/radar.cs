using UnityEngine;

/// <summary>
/// The radar camera: it stays above its target.
/// </summary>
public class radar : MonoBehaviour
{
	public static radar instance;
	public float height = 50f;
	Transform target;

	void Awake()
	{
		instance = this;
	}

	public void FollowTarget(Transform t)
	{
		target = t;
	}

	void LateUpdate()
	{
		if (target)
			transform.position = new Vector3(target.position.x, target.position.y + height, target.position.z);
	}
}
