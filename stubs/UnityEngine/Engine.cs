// Stand-in for the Unity player loop: the objects of the running scenes, Awake/OnEnable/Start and
// the per-frame messages called by name, coroutines, deferred Destroy, Instantiate and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> World = new List<GameObject>();
        static readonly List<GameObject> sleeping = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static int buildingAssets, loading;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;
        internal static int pendingFrames;
        internal static Scene active = new Scene("", -1);
        internal static readonly List<Exception> Errors = new List<Exception>();

        internal static void Reset()
        {
            foreach (var g in World) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            World.Clear(); sleeping.Clear(); coroutines.Clear(); doomed.Clear(); scenes.Clear(); Errors.Clear();
            buildingAssets = loading = pendingFrames = 0;
            pendingScene = null; pendingOp = null;
            active = new Scene("", -1);
        }

        internal static void Created(GameObject g)
        {
            if (g.asset) return;
            World.Add(g);
            if (loading > 0) sleeping.Add(g);
        }

        internal static void Added(Component c)
        {
            if (c.go.asset || loading > 0 || !(c is Behaviour b) || !c.go.activeInHierarchy) return;
            Wake(b);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Serialized(b);
                Send(b, "Awake");
            }
            if (b.enabledFlag && !b.destroyed && b.go.activeInHierarchy) SetLive(b, true);
        }

        // As Unity makes them, a serialized list, array or string left unset is empty, not null.
        internal static void Serialized(Object b)
        {
            for (var t = b.GetType(); t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(b) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(b, "");
                    else if (f.FieldType.IsArray) f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(b, Activator.CreateInstance(f.FieldType));
                }
        }

        internal static void SetLive(Behaviour b, bool on)
        {
            if (b.live == on) return;
            b.live = on;
            Send(b, on ? "OnEnable" : "OnDisable");
            // An enabled UI object is laid out, which gives its rect its size.
            if (on && b.transform is RectTransform) Send(b, "OnRectTransformDimensionsChange");
        }

        internal static void WakeSleeping()
        {
            if (loading > 0) return;
            var list = sleeping.ToList();
            sleeping.Clear();
            foreach (var g in list)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var b in g.components.OfType<Behaviour>().ToList()) if (!b.destroyed) Wake(b);
        }

        internal static void ActivationChanged(GameObject g, bool on)
        {
            if (g.asset || loading > 0) return;
            foreach (var t in Tree(g).ToList())
            {
                if (t.activeInHierarchy != on) continue;
                foreach (var b in t.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed) continue;
                    if (on) Wake(b);
                    else if (b.awoken) { SetLive(b, false); StopCoroutines(b as MonoBehaviour, null); }
                }
            }
        }

        // Messages are found by name, private ones too; a method with a parameter may be declared
        // without it, as Unity allows.
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            var m = FindMethod(c.GetType(), name);
            if (m == null) return;
            int n = m.GetParameters().Length;
            try
            {
                var r = m.Invoke(c, n == 0 ? null : args.Take(n).ToArray());
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, name);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        internal static void Report(Exception ex)
        {
            Errors.Add(ex);
            Console.Error.WriteLine(ex);
        }

        internal static List<MonoBehaviour> Live() => World.Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live && !b.destroyed).ToList();

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var b in Live()) if (b.live && !b.destroyed) Send(b, name, args);
        }

        // One frame: Start, FixedUpdate, Update, LateUpdate, OnGUI, end of frame, destroys, loads.
        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, whatever time has passed, while Unity
            // runs it zero or more times per frame to keep a fixed rate.
            Broadcast("FixedUpdate");
            Resume(c => c.wait is WaitForFixedUpdate && c.frame < Time.frameCount);
            Broadcast("Update");
            Resume(c => c.frame < Time.frameCount && (c.wait == null
                || c.wait is WaitForSeconds && Time.time >= c.until
                || c.wait is WaitForSecondsRealtime && Time.realtimeSinceStartup >= c.until
                || c.wait is AsyncOperation op && op.isDone
                || c.wait is Coroutine co && co.done));
            Broadcast("LateUpdate");
            GUILayout.BeginFrame();
            Broadcast("OnGUI");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
            AdvanceLoad();
            AssetBundleCreateRequest.TickAll();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && (method == null || c.method == method))) c.done = true;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && (c.owner.destroyed || !c.owner.go.activeInHierarchy)) c.done = true;
                else if (!c.done && ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved;
                try { moved = c.stack.Peek().MoveNext(); }
                catch (Exception ex) { Report(ex); c.done = true; return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds ws) c.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) c.until = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) Kill(c);
                g.transform.parentT?.children.Remove(g.transform);
                g.destroyed = true;
                World.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Kill(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (b.live) SetLive(b, false);
                Send(b, "OnDestroy");
            }
            StopCoroutines(c as MonoBehaviour, null);
            c.destroyed = true;
        }

        // Clones the tree of the original's GameObject; references inside it point into the clone.
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return (T)original.RawClone();
            var map = new Dictionary<Object, Object>();
            loading++;
            var copy = CloneTree(src, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(c, map);
            copy.name = src.name + "(Clone)";
            copy.transform.parentT = null;
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position != null) copy.transform.position = position.Value;
            if (rotation != null) copy.transform.rotation = rotation.Value;
            loading--;
            WakeSleeping();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(true) { objName = src.objName, tag = src.tag, activeSelfFlag = src.activeSelfFlag };
            map[src] = g;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                var copy = (Component)c.RawClone();
                if (copy is Behaviour b) b.awoken = b.started = b.live = false;
                if (copy is Transform t) t.children = new List<Transform>();
                g.Attach(copy);
                map[c] = copy;
            }
            Created(g);
            foreach (var child in src.transform.children.ToList())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = g.transform;
                g.transform.children.Add(cc.transform);
            }
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Each UnityEvent field of the clone is replaced by a new empty instance, so
                    // its serialized listeners are dropped, whereas Unity's Instantiate copies
                    // them into the clone.
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m);
                    else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                    else if (v is Array a)
                    {
                        var n = (Array)a.Clone();
                        for (int i = 0; i < n.Length; i++) if (n.GetValue(i) is Object e && map.TryGetValue(e, out var me)) n.SetValue(me, i);
                        f.SetValue(c, n);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) n.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                        f.SetValue(c, n);
                    }
                }
        }

        // A load replaces the scene's objects, all but DontDestroyOnLoad ones, at the frame's end.
        static void AdvanceLoad()
        {
            if (pendingOp != null && !pendingOp.isDone)
            {
                // Async load progress follows fixed steps here: 0.5 after the first frame, then 1
                // and done on the second, rather than reflecting real loading work as in Unity.
                if (++pendingFrames < 2) { pendingOp.progress = 0.5f; return; }
                pendingOp.progress = 1;
                pendingOp.isDone = true;
            }
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null; pendingOp = null;
            Load(name);
        }

        internal static void Load(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            foreach (var g in World.Where(g => g.transform.parentT == null && !g.keep).ToList()) DestroyNow(g);
            active = new Scene(name, scenes.Keys.ToList().IndexOf(name));
            loading++;
            scenes[name]();
            loading--;
            WakeSleeping();
            SceneManager.RaiseLoaded(active);
        }
    }
}
