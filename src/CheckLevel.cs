using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckLevel : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		Check();
	}

	void Check()
	{
		// No LOADING singleton here means this scene was opened directly, so the game restarts
		// through the Launcher scene.
		if (!LOADING.main)
			SceneManager.LoadScene("Launcher");
		else
			Destroy(gameObject);
	}
}
