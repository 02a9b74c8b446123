using UnityEngine;

/// <summary>
/// A prop made of pieces: a hard enough hit on any piece (through ChildCollider) lets them all fall.
/// </summary>
public class PreDestructedObjects : MonoBehaviour
{
    public float breakVelocity = 5f;
    public bool isDestructed;

    public void OnCollisionEnterEvent(Collision collision)
    {
        if (isDestructed || collision.relativeVelocity.magnitude < breakVelocity)
            return;

        isDestructed = true;
        foreach (Rigidbody piece in GetComponentsInChildren<Rigidbody>())
        {
            piece.isKinematic = false;
        }
    }
}
