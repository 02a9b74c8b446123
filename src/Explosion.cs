/*
 * Each frame fades color y from white to black as x goes from 0 to 100; Color.Lerp clamps, so
 * values above 100 stay black.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public float x = 0f;
    public Color y;

    void Update () {
        y = Color.Lerp (Color.white, Color.black, x/100f);
	}
}
