/*
 * Passes each collision entering this object's collider on to the assigned PreDestructedObjects
 * controller.
 */
using UnityEngine;

public class ChildCollider : MonoBehaviour
{

    public PreDestructedObjects destructionController; //  pole skriptu PreDestructedObjects

    private void OnCollisionEnter(Collision collision)
    {

        destructionController.OnCollisionEnterEvent(collision);

    }


}
