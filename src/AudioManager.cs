/*
 * Plays one-shot sounds through one AudioSource and random background music through another, and
 * saves both volumes in PlayerPrefs. On each scene load it chooses the menu or game clip list by
 * scene name. It then starts a coroutine that plays a random clip, waits until the source stops,
 * and picks again. Starting a new list stops the previous coroutine. The volume getters seed
 * PlayerPrefs with the serialized start values on first read, and Start applies the saved volumes
 * to the sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour {

	#region Members

	private static AudioManager _main = null;

    [SerializeField] private AudioSource sourceSound;
    [SerializeField] private AudioSource sourceMusic;
    /// <summary>
    /// Defaults written to PlayerPrefs the first time a volume is read and no value has been saved.
    /// </summary>
    [SerializeField] private float startSound = 1;
    [SerializeField] private float startMusic = 1;

    [SerializeField] private AudioClip clipButton;

    [SerializeField] private List<AudioClip> clipsMenu;
    [SerializeField] private List<AudioClip> clipsGame;

    #endregion

    #region Properties Common

	public static AudioManager main
	{
		get
		{
			return _main;
		}
	}

	#endregion

	#region MonoBehaviour Methods

    void Awake()
    {
        if (!_main) _main = this;
        else Destroy(this);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Only scenes named Menu or Game start a playlist; other scenes leave the current one
        // running.
        switch (scene.name)
        {
            case "Menu":
                PlayListRandom(clipsMenu);
            break;
            case "Game":
                PlayListRandom(clipsGame);
            break;
        }
    }

	#endregion

	#region Methods Common

    void Start()
    {
        // Applies the saved volumes to both sources; writing them back to PlayerPrefs stores the
        // same values.
        SetSoundVolume(VolumeSound);
        SetMusicVolume(VolumeMusic);
    }

    #endregion

    #region Methods AudioManger

    static public void PlaySound(AudioClip audioClip)
    {
        if (!main) return;
        if (!audioClip) return;

        main.sourceSound.PlayOneShot(audioClip);
    }

    static public void PlayMusic(AudioClip audioClip)
    {
        if (!main) return;
        if (!audioClip) return;

        main.sourceMusic.PlayOneShot(audioClip);
    }

    static public void PlayButton()
    {
        PlaySound(main.clipButton);
    }

    static public void SetSoundVolume(float value)
    {
        if (!main) return;

        main.sourceSound.volume = value;
        VolumeSound = value;
    }

    static public void SetMusicVolume(float value)
    {
        if (!main) return;

        main.sourceMusic.volume = value;
        VolumeMusic = value;
    }

    /// <summary>
    /// The setter is private, so the value changes only through SetSoundVolume, which also updates
    /// the source.
    /// </summary>
    static public float VolumeSound
    {
        get
        {
            if(!PlayerPrefs.HasKey("soundvolume")) PlayerPrefs.SetFloat("soundvolume", main.startSound);

            return PlayerPrefs.GetFloat("soundvolume");
        }
        private set
        {
            PlayerPrefs.SetFloat("soundvolume", value);
        }
    }

    static public float VolumeMusic
    {
        get
        {
            if(!PlayerPrefs.HasKey("musicvolume")) PlayerPrefs.SetFloat("musicvolume", main.startMusic);

            return PlayerPrefs.GetFloat("musicvolume");
        }
        private set
        {
            PlayerPrefs.SetFloat("musicvolume", value);
        }
    }

    Coroutine coroutinePlayList;

    /// <summary>
    /// Stops any running playlist first, so only one loops at a time; Random.Range with int bounds
    /// excludes the top, so three clips give index 0, 1 or 2.
    /// </summary>
    void PlayListRandom(List<AudioClip> clips)
    {
        if(coroutinePlayList != null) StopCoroutine(coroutinePlayList);

        coroutinePlayList = StartCoroutine(PlayListNumerator(clips[Random.Range(0, clips.Count)], clips));
    }

    IEnumerator PlayListNumerator(AudioClip clip, List<AudioClip> clips)
    {
        if(sourceMusic.isPlaying) sourceMusic.Stop();

        sourceMusic.clip = clip;
        sourceMusic.Play();

        // Waits frame by frame until the source stops, then picks another random clip, which may
        // repeat the one just played.
        while (sourceMusic.isPlaying)
        {
            yield return null;
        }

        PlayListRandom(clips);
    }

    #endregion

}
