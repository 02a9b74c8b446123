using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A score popup: shows "+scores description" and rises while it lives.
/// </summary>
public class ScoresAnimation : MonoBehaviour
{
    public int scores;
    public string description;
    public float duration = 1f;
    public float riseSpeed = 60f;
    public Text text;

    void Start()
    {
        text.text = "+" + scores + " " + description;
    }

    void Update()
    {
        transform.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
    }
}
