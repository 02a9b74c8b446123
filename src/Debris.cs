/*
 * Plays this object's particle system when something enters its trigger. In the scene named "Menu"
 * the system is never looked up and never played.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Debris : MonoBehaviour
{

    ParticleSystem partSystem;
    void Awake()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
            return;
        partSystem = GetComponent<ParticleSystem>();
    }


    void OnTriggerEnter()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
            return;
        if (partSystem != null)
        {
            partSystem.Play();

        }
    }
}
