/*
 * When this client joins a room as master client, it spawns six networked "Physics Box" scene
 * objects in two mirrored columns at x = -4.5 and x = 4.5.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{


    private void OnJoinedRoom()
    {
        // Only the master client spawns the boxes, so clients that join later do not add their own
        // copies.
        if (!PhotonNetwork.isMasterClient) return;

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0), Quaternion.identity, 0, null);

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0), Quaternion.identity, 0, null);


    }
}
