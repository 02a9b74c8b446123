/*
 * Runs a full-screen fading overlay and a progress bar for scene transitions, using one static
 * instance. Each static `Show`/`Hide` overload forwards to `ShowGroupFull`/`HideGroupFull`. These
 * either set the CanvasGroup state at once or start a fade coroutine, then run an optional
 * callback at the end of a frame through `CallInNextFrame`. When no instance exists, the callback
 * overloads run the callback immediately instead. `LoadScene` fades in and then loads the scene
 * asynchronously, and the load progress sets the bar width. Three coroutine handles keep at most
 * one tween, one pending callback and one scene load running at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

//Class for complete a transition
public class LOADING : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run `Awake`; the static methods treat a missing instance as "no
    /// overlay".
    /// </summary>
    private static LOADING _main = null;

    [SerializeField]
    private RectTransform pnlLoading;

    [SerializeField]
    private float transitionTime = 1f;

    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Each handle lets a new request stop the earlier coroutine of the same kind before starting
    /// its own.
    /// </summary>
    private Coroutine coroutineCall = null;
    private Coroutine coroutineTween = null;
    private Coroutine loadSceneCoroutine = null;

    public static float TransitionTime
    {
        get
        {
            // Needs an instance, because this property has no null check, unlike `Show`/`Hide`.
            return main.transitionTime;
        }

        set
        {
            main.transitionTime = value;
        }
    }

    public static bool IsOpen
    {
        get
        {
            // Open means alpha is exactly 1, so IsOpen is false during either fade.
            return (main.canvasGroup.alpha == 1);
        }
    }

    public static LOADING main
    {
        get
        {
            return _main;
        }
    }

    private void Awake ()
    {
        if (!_main) {
			_main = this;
		}
        else 
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable ()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable ()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode)
    {
    }

    #region MAIN FUNCTIONS
    /// <summary>
    /// Show the loading screen or nothing
    /// </summary>
    public static void Show ()
    {
        if (!main)
        {
            return;
        }

        main.ShowGroupFull();
    }

    /// <summary>
    /// Hide the loading screen or nothing
    /// </summary>
    public static void Hide ()
    {
        if (!main)
        {
            return;
        }

        main.HideGroupFull();
    }

    /// <summary>
    /// Without an overlay the callback still runs, synchronously, so callers that chain work onto
    /// the fade still continue.
    /// </summary>
    public static void Show (UnityAction postCall)
    {
        if (!main)
        {
            postCall();
            return;
        }

        main.ShowGroupFull(false, postCall);
    }

    public static void Hide (UnityAction postCall)
    {
        if (!main)
        {
            postCall();
            return;
        }

        main.HideGroupFull(false, postCall);
    }

    public static void Show (bool instant)
    {
        if (!main)
        {
            return;
        }

        main.ShowGroupFull(instant);
    }

    public static void Hide (bool instant)
    {
        if (!main)
        {
            return;
        }

        main.HideGroupFull(instant);
    }

    public static void Show (bool instant, UnityAction postCall)
    {
        if (!main)
        {
            postCall();
            return;
        }

        main.ShowGroupFull(instant, postCall);
    }

    public static void Hide (bool instant, UnityAction postCall)
    {
        if (!main)
        {
            postCall();
            return;
        }

        main.HideGroupFull(instant, postCall);
    }

    /// <summary>
    /// Load Value of Scene
    /// </summary>
    /// <param name="value">Value</param>
    public static void LoadingValue (float value)
    {
        if (!main)
        {
            return;
        }

        if (!main.pnlLoading)
        {
            return;
        }

        // Maps 0..1 onto a width of 0..1920 units and keeps the height; for example, 0.5 gives
        // 960.
        main.pnlLoading.sizeDelta = new Vector2(1920 * value, main.pnlLoading.sizeDelta.y);
    }
    #endregion

    #region ADDITIONAL FUNCTIONS
    private void CallInNextFrame (UnityAction call)
    {
        // Scheduling a new callback cancels one that has not run yet, so only the latest request's
        // callback fires.
        if (coroutineCall != null) {
            StopCoroutine(coroutineCall);
        }

        coroutineCall = StartCoroutine(CallNumerator(call));
    }

    private IEnumerator CallNumerator (UnityAction call)
    {
        // Waits until the current frame has finished rendering, so the final overlay state is
        // drawn before the callback runs.
        yield return new WaitForEndOfFrame();

        call();
    }

    //Show Group of canvas with Coroutine Tween
    private void ShowGroupFull (bool instant = false, UnityAction call = null)
    {
        // An overlay that is already fully opaque needs no tween; only the callback is scheduled.
        if (IsOpen)
        {
            if (call != null)
            {
                CallInNextFrame(call);
            }
            return;
        }

        // Resets the progress bar so that each new show starts empty.
        LoadingValue(0);

        if(instant)
        {
            ShowGroup();
            if(call != null)
            {
                CallInNextFrame(call);
            }
        }
        else
        {
            // Stopping the running tween lets a show reverse a fade-out from its current alpha;
            // the interrupted tween's callback is dropped.
            if (coroutineTween != null)
            {
                StopCoroutine(coroutineTween);
            }
            coroutineTween = StartCoroutine(StartShowNumerator(call));
        }
    }

    //Hide Group of canvas with Coroutine Tween
    private void HideGroupFull (bool instant = false, UnityAction call = null)
    {
        // Only a fully hidden overlay has nothing to hide: a Hide during the fade-in reverses it.
        if (canvasGroup.alpha == 0)
        {
            if (call != null)
            {
                CallInNextFrame(call);
            }
            return;
        }

        LoadingValue(0);

        if (instant)
        {
            HideGroup();
            if(call != null)
            {
                CallInNextFrame(call);
            }
        }
        else
        {
            if (coroutineTween != null)
            {
                StopCoroutine(coroutineTween);
            }
            coroutineTween = StartCoroutine(StartHideNumerator(call));
        }
    }

    private IEnumerator StartShowNumerator (UnityAction call = null)
    {
        // Moves the overlay to the end of its sibling list so it draws above the other UI under
        // the same parent.
        GetComponent<RectTransform>().SetAsLastSibling();

        while (canvasGroup.alpha < 1)
        {
            // While fading in, `interactable` and `blocksRaycasts` keep their previous values
            // until `ShowGroup` sets them.
            canvasGroup.alpha += Time.deltaTime / transitionTime;
            yield return null;
        }

        ShowGroup();

        if (call != null)
        {
            CallInNextFrame(call);
        }
    }

    private IEnumerator StartHideNumerator (UnityAction call = null)
    {
        // Input stays blocked until the fade reaches zero, because `HideGroup` clears the flags
        // only after the loop.
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime / transitionTime;
            yield return null;
        }

        HideGroup();

        if (call != null)
        {
            CallInNextFrame(call);
        }
    }

    private void ShowGroup ()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    private void HideGroup ()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
    #endregion

    #region LOADING FUNCTIONS
    /// <summary>
    /// Load scene with transition and loading screen
    /// </summary>
    /// <param name="name">Scene name</param>
    public static void LoadScene (string name)
    {
        if (!main)
        {
            // With no overlay instance, the scene still loads, without a transition or progress
            // bar.
            SceneManager.LoadSceneAsync(name);
            return;
        }

        // Loading starts only after the fade-in completes plus one end-of-frame wait, so the
        // screen is covered first.
        Show(() => main.LoadSceneAsync(name));
    }

    //Start coroutine of loading scene async
    private void LoadSceneAsync (string name)
    {
        // A second request replaces the coroutine that tracks progress; the first `AsyncOperation`
        // is not cancelled.
        if (loadSceneCoroutine != null)
        {
            StopCoroutine(loadSceneCoroutine);
        }
        loadSceneCoroutine = StartCoroutine(LoadSceneNumerator(name));
    }

    //Coroutine for loading scene async
    private IEnumerator LoadSceneNumerator(string name)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name);

        // This coroutine never hides the overlay; in the code here, `CORE.Initialize` hides it
        // once the "Menu" scene has loaded.
        while (!asyncLoad.isDone)
        {
            LoadingValue(asyncLoad.progress);
            yield return null;
        }
    }
    #endregion
}
