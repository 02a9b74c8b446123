/*
 * Shows a large green frame-rate counter, averaging frames over each updateInterval of real time.
 */
using UnityEngine;

public class fpsO : MonoBehaviour {
	public float updateInterval = 0.5F;
	private double lastInterval;
	private int frames = 0;
	private float fps;
  GUIStyle gs = new GUIStyle();

  void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
    gs.fontSize = 60;
		gs.normal.textColor = Color.green;
  }
  void OnGUI() {
    GUILayout.Label(fps.ToString("f2"), gs);
  }
  void  Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if( timeNow > lastInterval + updateInterval ) {
			// For example, 30 frames in 0.5 s gives 60; real time keeps this independent of
			// Time.timeScale.
			fps = (float)(frames/(timeNow-lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
