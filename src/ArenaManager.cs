/*
 * Renames each object in positions to "pos" plus its index, then moves it down onto the first
 * collider hit straight below it.
 */
using UnityEngine;

public class ArenaManager : MonoBehaviour
{
    public GameObject[] positions;
    public GameObject mapCenter;
    public string ArenaName;

    [ContextMenu("run")]
    void run()
    {
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].name = "pos" + i;
            RaycastHit hit;
            // The direction is normalized and no distance is given, so the cast has no length
            // limit; its length of 50 has no effect.
            Ray ray = new Ray(positions[i].transform.position, new Vector3(0, -50, 0));

            if (Physics.Raycast(ray, out hit) && hit.collider != null)
            {
                positions[i].transform.position = hit.point;
            }
        }
    }
}
