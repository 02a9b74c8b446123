/*
 * Switches a car's lens flares, lights and shadow panel on or off by the current scene and
 * VersionController.Quality. Context-menu helpers fill the references: run Add flare first to find
 * the Flares child, then Add resources to sort its flares and lights, and Add shadow to tune the
 * projector. Start applies the settings once, and CheckSettings and SetBrightnessFlares can be
 * called again later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class FlaresManager : MonoBehaviour {

	
	public List <LensFlare> listFalyers;
	public List <Light> listSpotLights;
	public List <Light> listAreaLights;
	public GameObject panelFlares;
	public GameObject panelShadow;


	[ContextMenu("Add shadow")]
	private void addshadow () {
		panelShadow.GetComponent <ShadowProjector> ().ShadowOpacity = 0.90f;
		panelShadow.GetComponent <ShadowProjector> ().GlobalShadowResolution = 3;
	}

	[ContextMenu ("Add flare")]
	private void addflare () {
		panelFlares = gameObject.transform.Find ("Flares").gameObject;
	}
			
	[ContextMenu ("Add resources")]
	private void addresources () {
		listFalyers.Clear ();
		listSpotLights.Clear ();
		listAreaLights.Clear ();
		listFalyers.AddRange (panelFlares.GetComponentsInChildren <LensFlare> ());
		// Only spot lights go to the spot list; point, directional and all other light types land
		// in listAreaLights.
		foreach (Light item in panelFlares.GetComponentsInChildren <Light> ()) {
            if (item.type == LightType.Spot) {
				listSpotLights.Add (item);
			} else {
				listAreaLights.Add (item);
			}
		}
	}

	
	void Start () {
	CheckSettings();		
	}

	public void CheckSettings()
	{
		bool flares;
		bool lights;
		bool spotlights;
		bool shadow;

		//flares
        flares = SceneManager.GetActiveScene().name == "Menu" && (VersionController.Quality == 2 || VersionController.Quality == 1);

		//lights
        lights = VersionController.Quality == 2 || VersionController.Quality == 1;
		
		//spotlights
        spotlights = VersionController.Quality == 2;

		//shadows
        shadow = SceneManager.GetActiveScene().name == "Menu";

        // Quality 2 enables flares (in Menu only), area and spot lights; quality 1 leaves spot
        // lights off; any other value turns all three off, while the shadow panel depends only on
        // the Menu scene.
        panelFlares.SetActive(flares);		


        foreach (Light item in listAreaLights) {

            item.gameObject.SetActive(lights);

        }
        foreach (Light item in listSpotLights) {

            item.gameObject.SetActive(spotlights);

        }
        panelShadow.SetActive(shadow);
	}

	public void SetBrightnessFlares(float value)
	{
		// With an empty list, no brightness changes; otherwise the value goes to every flare
		// gathered by Add resources.
		if(listFalyers.Count > 0)
		{
			foreach (LensFlare item in listFalyers) {
                item.brightness = value;
        }
		}
	}
}
