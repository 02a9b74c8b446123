/*
 * Keeps the GameObject holding this component alive when new scenes load.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
