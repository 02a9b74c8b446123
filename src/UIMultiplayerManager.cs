/*
 * Hooks the quick match button to start a CLASSIC game through MultiplayerSystem, and the cancel
 * button to disconnect from Photon. The listeners are added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMultiplayerManager : MonoBehaviour
{
	public static UIMultiplayerManager instance;

    public Button buttonQuickMatchSearch;
    public Button buttonCancelSearch;

    void Awake()
    {
		if (!instance)
		{
			instance = this;
		}
		else
		{
			if(instance != this)
			{
				Destroy(this);
			}
		}
		Init();
    }
	void Init()
	{
		buttonQuickMatchSearch.onClick.AddListener(()=> { MultiplayerSystem.StartGame(GameMode.CLASSIC); });
		buttonCancelSearch.onClick.AddListener(() => {MultiplayerSystem.Cancel(); });
    }
}
