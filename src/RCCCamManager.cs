using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches between the game's cameras; the first one is active at start.
/// </summary>
public class RCCCamManager : MonoBehaviour
{
	public static RCCCamManager instance;

	public Transform target;
	public List<GameObject> cameras;
	public int current;

	void Awake()
	{
		instance = this;
	}

	public void ChangeCamera()
	{
		cameras[current].SetActive(false);
		current = (current + 1) % cameras.Count;
		cameras[current].SetActive(true);
	}
}
