// The engine stand-in's host side, for example/ and tests only: scenes and assets, frames, input,
// button presses, collisions and triggers, and a reset between tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Reset()
        {
            Engine.Reset(); Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Debug.Logs.Clear();
            Resources.assets.Clear(); AssetBundle.files.Clear(); AssetBundleCreateRequest.loading.Clear();
            Physics.ignored.Clear(); SceneManager.ClearHandlers(); GUILayout.clicks.Clear();
            Application.platform = RuntimePlatform.LinuxPlayer; Application.OpenedURLs.Clear(); Application.QuitCalls = 0;
            Screen.width = 1920; Screen.height = 1080;
            Random.rng = new System.Random(0);
            global::PhotonNetwork.Reset();
            Firebase.Analytics.FirebaseAnalytics.Reset();
            Purchasing.StoreHost.Reset();
        }

        /// <summary>The code that stands for a scene: it builds the scene's objects.</summary>
        public static void Scene(string name, Action build) => Engine.scenes[name] = build;

        /// <summary>Builds a prefab: its objects are assets, outside every scene.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            Engine.buildingAssets++;
            try { return build(); } finally { Engine.buildingAssets--; }
        }

        public static void Resource(string path, Object asset) => Resources.assets[path] = asset;

        public static void Bundle(string key, IEnumerable<Object> assets) =>
            AssetBundle.files[Application.streamingAssetsPath + "/" + key] =
                assets.ToDictionary(a => "assets/bundles/" + key + "/" + a.name.ToLower() + ".prefab", a => a);

        public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

        public static void Load(string scene) { Engine.Load(scene); Frames(1); }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / Time.Step));

        /// <summary>Presses a button as a click does: only when it is active and interactable.</summary>
        public static bool Press(Button b)
        {
            if (!b || !b.isActiveAndEnabled || !b.interactable) return false;
            try { b.onClick.Invoke(); } catch (Exception ex) { Engine.Report(ex); }
            return true;
        }

        public static Button FindButton(string name) => Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);

        public static bool Click(string name) => Press(FindButton(name));

        public static void ClickGUI(string text) => GUILayout.clicks.Add(text);
        public static IReadOnlyList<string> GUI => GUILayout.Drawn;

        public static void Mouse(Vector3 position, bool held) { Input.mousePosition = position; Input.held[0] = held; }
        public static void Touches(params Touch[] touches) => Input.touchList = touches;
        public static void Key(KeyCode key) => Input.keys.Add(key);

        /// <summary>The screen turns or resizes: every UI object is told its rect changed.</summary>
        public static void ScreenSize(int width, int height)
        {
            Screen.width = width; Screen.height = height;
            foreach (var b in Engine.Live().Where(b => b.transform is RectTransform)) Engine.Send(b, "OnRectTransformDimensionsChange");
        }

        public static void PointerDown(GameObject g, Vector2 at) { foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData { position = at }); }
        public static void Drag(GameObject g, Vector2 at)
        {
            foreach (var h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(new PointerEventData { position = at });
            foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(new PointerEventData { position = at });
        }

        /// <summary>A collision between two colliders, delivered to each side and to the body that
        /// carries it, unless the pair is ignored.</summary>
        public static void Collide(Collider a, Collider b, Vector3 relativeVelocity)
        {
            if (Physics.Ignores(a, b)) return;
            Deliver(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = relativeVelocity });
            Deliver(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = relativeVelocity });
        }

        /// <summary>
        /// Only the trigger's side gets the message here; Unity also sends OnTriggerEnter to the
        /// object of the other collider.
        /// </summary>
        public static void Trigger(Collider trigger, Collider other) => Deliver(trigger, "OnTriggerEnter", other);

        static void Deliver(Collider to, string message, object arg)
        {
            var targets = new List<GameObject> { to.gameObject };
            var body = to.attachedRigidbody;
            if (body && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var b in g.GetComponents<MonoBehaviour>().Where(b => b.live)) Engine.Send(b, message, arg);
        }

        public static IReadOnlyList<Exception> Errors => Engine.Errors;
        public static IReadOnlyList<string> Logs => Debug.Logs;
        public static IReadOnlyList<string> OpenedURLs => Application.OpenedURLs;
        public static int QuitCalls => Application.QuitCalls;
        public static AudioClip LastOneShot(AudioSource s) => s.lastOneShot;
        public static bool Playing(ParticleSystem p) => p.isPlaying;
    }
}
