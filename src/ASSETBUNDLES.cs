/*
 * Loads asset bundles from the streaming assets folder and returns assets from them, through one
 * shared instance. On Start it shows the loading screen and passes it a callback. That callback
 * either loads the car and arena bundles one after another while reporting their combined
 * progress, or goes straight to loading the "Menu" scene. Loaded bundles are kept in a dictionary
 * keyed by bundle file name. Loads skip keys that are already present, and unloading removes the
 * key. Every static member reads through main, so it works only after the first instance's Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Events;

public class ASSETBUNDLES : MonoBehaviour {

    #region Members

    /// <summary>
    /// Set by the first instance's Awake; all static members depend on it.
    /// </summary>
    private static ASSETBUNDLES _main = null;

    [SerializeField] private LOADTYPE loadType;
    public enum LOADTYPE { STREAMING_ASSETS, RESOURCES }

    /// <summary>
    /// Bundle file names picked in the inspector; each serves both as the file name under the
    /// streaming assets folder and as the key in Bundles.
    /// </summary>
    [SerializeField] [JalleLix.Tools.Enum(typeof(Files))] private string bundleScenes;
    [SerializeField] [JalleLix.Tools.Enum(typeof(Files))] private string bundleCars;
    [SerializeField] [JalleLix.Tools.Enum(typeof(Files))] private string bundleArenas;

    #endregion

    #region Properties Common

    public static ASSETBUNDLES main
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
        // A later copy destroys only this component, not its GameObject.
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
        
    }

	#endregion

	#region Methods Common

    void Start()
    {
        PreInitialize();
    }

    #endregion

    #region Methods ASSETBUNDLES

    static public LOADTYPE LoadType { get { return main.loadType; } }

    void PreInitialize()
    {
        // The bundle loading or scene switch is handed to the loading screen as its callback, so
        // it runs only when LOADING invokes it.
        LOADING.Show(true, () => {
            if (LoadType == LOADTYPE.STREAMING_ASSETS)
            {
                LoadBundles(Initialize, LOADING.LoadingValue);
            }
            else
            {
                Initialize();
            }
        });
    }

    static public void Initialize()
    {
        SceneManager.LoadSceneAsync("Menu");
    }

    static public string KeyScenes { get { return main.bundleScenes; } }

    static public string KeyCars { get { return main.bundleCars; } }

    static public string KeyArenas { get { return main.bundleArenas; } }

    /// <summary>
    /// Queues the car bundle, then the arena bundle; FinishCall runs after both have loaded or were
    /// already present.
    /// </summary>
    static public void LoadBundles(UnityAction FinishCall, UnityAction<float> progress = null)
    {
        List<string> bundleList = new List<string>();

        bundleList.Add(KeyCars);
        bundleList.Add(KeyArenas);

        main.LoadBundleQueue(bundleList, 0, FinishCall, progress);
    }

    /// <summary>
    /// Loads bundleList[loadBundleID] and, once it finishes, recurses with the next index, so
    /// bundles load strictly in order; the list must not be empty.
    /// </summary>
    void LoadBundleQueue(List<string> bundleList, int loadBundleID, UnityAction FinishCall, UnityAction<float> progress = null)
    {
        UnityAction FCall = () => 
        {
            loadBundleID++;

            if (loadBundleID < bundleList.Count)
            {
                LoadBundleQueue(bundleList, loadBundleID, FinishCall, progress);
            }
            else
            {
                FinishCall();
            }
        };

        LoadBundleAsync(bundleList[loadBundleID], (p) => 
        {
            main.LoadingProgress(p);

            // Each bundle gets an equal share of the total: with two bundles and the second at
            // 0.5, (0.5 + 1) / 2 gives 0.75.
            if (progress != null) progress((p + loadBundleID) / bundleList.Count);
        },  FCall);
    }

    void LoadingProgress(float p)
    {
        Debug.Log((int)(p * 100));
    }

    Dictionary<string, AssetBundle> _bundles;

    /// <summary>
    /// Created on first access, so callers never get null back.
    /// </summary>
    static public Dictionary<string, AssetBundle> Bundles
    {
        get
        {
            if (main._bundles == null)
            {
                main._bundles = new Dictionary<string, AssetBundle>();
            }

            return main._bundles;
        }
    }

    static public void UnloadBundle(string bundleKey, bool unloadAssets)
    {
        // Unknown keys are ignored; a null entry is removed without calling Unload.
        if (Bundles.ContainsKey(bundleKey))
        {
            if (Bundles[bundleKey] != null)
            {
                Bundles[bundleKey].Unload(unloadAssets);
            }

            Bundles.Remove(bundleKey);
        }
    }

    /// <summary>
    /// Loads synchronously and stores whatever LoadFromFile returns; a key already in Bundles
    /// returns null and leaves the stored entry untouched.
    /// </summary>
    static public AssetBundle LoadBundle(string bundleKey)
    {
        if (Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));

            return null;
        }

        AssetBundle bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + bundleKey);

        Bundles.Add(bundleKey, bundle);

        return bundle;
    }

    static public void LoadBundleAsync(string bundleKey, UnityAction<float> OnLoading, UnityAction OnFinished)
    {
        // An already loaded key still calls OnFinished, synchronously, so a queue keeps advancing.
        if (Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));

            OnFinished();

            return;
        }

        AssetBundleCreateRequest r = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/" + bundleKey);

        main.StartCoroutine(main.LoadBundleCoroutine(r, bundleKey, OnLoading, OnFinished));

    }

    /// <summary>
    /// Reports progress every frame while it is below 1, then waits for the request to complete
    /// before storing the bundle and calling OnFinished.
    /// </summary>
    IEnumerator LoadBundleCoroutine(AssetBundleCreateRequest r, string bundleKey, UnityAction<float> OnLoading, UnityAction OnFinished)
    {
        while (r.progress < 1)
        {
            OnLoading(r.progress);

            yield return null;
        }

        yield return r;

        Bundles.Add(bundleKey, r.assetBundle);

        OnFinished();
    }

    /// <summary>
    /// Returns the asset path whose file name without extension equals the lowercased subPath. If
    /// several match, the last one wins; if none match, the result is empty. The key must already
    /// be in Bundles.
    /// </summary>
    static public string GetFullPath(string bundleKey, string subPath)
    {
        string path = string.Empty;

        foreach (var item in Bundles[bundleKey].GetAllAssetNames())
        {
            if (Path.GetFileNameWithoutExtension(item) == subPath.ToLower())
            {
                path = item;
            }
        }

        return path;
    }

    /// <summary>
    /// The key is checked first because GetFullPath indexes the dictionary directly.
    /// </summary>
    static public T LoadAsset<T>(string bundleKey, string subPath) where T : UnityEngine.Object
    {
        if (!Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + " doesn't loaded.");

            return null;
        }

        string path = GetFullPath(bundleKey, subPath);

        if (path == string.Empty) 
        {
            Debug.LogWarning("Asset " + subPath + " doesn't loaded.");

            return null; 
        }

        return Bundles[bundleKey].LoadAsset<T>(path);
    }

    #endregion

    public class Files : JalleLix.Tools.Enum.Enumeration{}
    
}
