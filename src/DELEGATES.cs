using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Start is empty, so this component adds no behaviour when it starts.
/// </summary>
public class DELEGATES : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
	}
}
