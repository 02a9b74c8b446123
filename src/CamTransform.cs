/*
 * Moves this object toward each point in trackPoints in turn, starting over at the first after the
 * last, and turns it to face observPoint every frame. Clearing isMoving stops both the movement
 * and the turning.
 */
using UnityEngine;

public class CamTransform : MonoBehaviour
{
    [SerializeField]
    float speed;
    [SerializeField]
    Transform observPoint;

    /// <summary>
    /// Index of the track point currently being approached; it keeps its value while isMoving is
    /// false.
    /// </summary>
    int i;
    public Transform[] trackPoints;
    public bool isMoving = true;

    void Update()
    {
        transformCam(transform, observPoint, trackPoints, speed);
    }

    private void transformCam(Transform target, Transform lookAtTarget, Transform[] destinations, float moveSpeed)
    {
        if (isMoving)
        {
            if (i < destinations.Length)
            {

                float dist = Vector3.Distance(target.position, destinations[i].position);
                // Within 0.3 units the point counts as reached, and the next frame heads for the
                // following one.
                if (dist > 0.3f)
                {
                    // The step is speed / 50000 units per frame, not scaled by frame time; for
                    // example, a speed of 500 moves 0.01 units each frame.
                    transform.position = Vector3.MoveTowards(transform.position, destinations[i].position, moveSpeed / 50000);
                }
                else
                {
                    i++;
                }
            }
            else
            {
                // No movement happens on the frame the index wraps. With an empty array the object
                // never moves but still turns toward observPoint.
                i = 0;
            }

            transform.LookAt(lookAtTarget);
        }
    }
}
