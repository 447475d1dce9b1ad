// Stand-in for the Unity player loop: object registry, scene loading, the frame loop (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI), coroutines, Invoke, SendMessage,
// Instantiate and Destroy. The public members of Engine are stand-in only: they let the host
// program (example/) and the tests drive the game as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Stand-in only: builds the objects of the named scene when the game loads it.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Stand-in only: the scenes in build order, for LoadLevel(int) and loadedLevel.</summary>
        public static List<string> BuildScenes = new List<string>();
        /// <summary>Stand-in only: the unscaled length of one frame in seconds.</summary>
        public static float FrameDeltaTime = 0.02f;
        /// <summary>Stand-in only: set when the game calls Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Stand-in only: where Application.persistentDataPath points (a setting).</summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "PersistentData");
        /// <summary>Stand-in only: the folder Resources.Load reads from (a setting).</summary>
        public static string ResourcesPath = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH")
            ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _deferred = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Routine> _routines = new List<Routine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static int _building;
        static string _pendingScene;
        static float _fixedAccum;

        /// <summary>Stand-in only: ends every object and resets time, input and settings.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            _objects.Clear(); _deferred.Clear(); _toDestroy.Clear(); _routines.Clear(); _invokes.Clear();
            _pendingScene = null; _fixedAccum = 0f; _building = 0; QuitRequested = false; FrameDeltaTime = 0.02f;
            Time.ResetClock();
            Random.seed = 0;
            Input.ResetState();
            Application.loadedLevelName = "";
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Stand-in only: ends the current scene's objects and builds the named one now.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in _objects.ToList())
                if (go.transform.parent == null && !go._keepOnLoad && !go._destroyed) DestroyNow(go);
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0f;
            Build(() => SceneBuilder?.Invoke(name));
            int index = BuildScenes.IndexOf(name);
            foreach (MonoBehaviour mb in AllBehaviours().OfType<MonoBehaviour>().ToList()) Call(mb, "OnLevelWasLoaded", index);
        }

        /// <summary>Stand-in only: runs the given scene-building code as a scene load would: every
        /// object it makes gets its values first and its Awake and OnEnable after.</summary>
        public static void Build(Action build)
        {
            _building++;
            try { build(); }
            finally { _building--; }
            if (_building == 0) AwakeDeferred();
        }

        /// <summary>Stand-in only: turns the object and its children into an asset (a prefab): out of
        /// the scene, never woken or updated, only there to be instantiated.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                t.gameObject._isAsset = true;
                _objects.Remove(t.gameObject);
                _deferred.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return go;
        }
        public static T Prefab<T>(T component) where T : Component { Prefab(component.gameObject); return component; }

        /// <summary>Stand-in only: runs one frame.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame(FrameDeltaTime);
            Input.BeginFrame();
            StartPending();
            _fixedAccum += Time.deltaTime;
            float frameTime = Time.time, frameDelta = Time.deltaTime;
            // No cap limits the steps per frame here. A long frame runs every fixed step it owes,
            // whereas Unity limits this catch-up through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && _fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccum -= Time.fixedDeltaTime;
                // Time.time keeps the frame's value during the fixed steps. In Unity, Time.time
                // read inside FixedUpdate returns Time.fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Running()) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                StepRoutines(typeof(WaitForFixedUpdate));
            }
            Time.deltaTime = frameDelta;
            StartPending();
            foreach (Behaviour b in Running()) Call(b, "Update");
            StepInvokes();
            StepRoutines(null);
            foreach (Behaviour b in Running()) Call(b, "LateUpdate");
            // OnGUI is called once per frame here with no event. Unity calls it at least twice per
            // frame, for layout and for repaint, and again for each input event.
            foreach (Behaviour b in Running()) Call(b, "OnGUI");
            foreach (Behaviour b in Running()) RenderImage(b);
            StepRoutines(typeof(WaitForEndOfFrame));
            foreach (var d in _toDestroy.ToList())
                if (d.Value <= Time.time) { _toDestroy.Remove(d); DestroyNow(d.Key); }
            if (_pendingScene != null) { string s = _pendingScene; _pendingScene = null; LoadScene(s); }
        }

        /// <summary>Stand-in only: runs frames until the given game time has passed or the game quits.</summary>
        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }
        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameDeltaTime)); }

        // Nothing is drawn, but a camera's image effects get OnRenderImage each frame, as in Unity.
        static void RenderImage(Behaviour b)
        {
            Camera cam = b.GetComponent<Camera>();
            MethodInfo m = cam != null && cam.enabled ? b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (m == null) return;
            try { m.Invoke(b, new object[] { new RenderTexture(Screen.width, Screen.height, 24), cam.targetTexture }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void RequestScene(string name) { _pendingScene = name; }
        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return _objects.Where(g => !g._destroyed).ToList(); }
        static IEnumerable<Behaviour> AllBehaviours() { return LiveObjects().SelectMany(g => g._components.OfType<Behaviour>()); }
        static List<Behaviour> Running()
        {
            return AllBehaviours().Where(b => b is MonoBehaviour m && m._started && m.enabled && !m._destroyed && m.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>Stand-in only: calls Start on the behaviours that have not started yet, as Unity does
        /// before a frame's input and Update (the host does so before a click).</summary>
        public static void StartPending()
        {
            foreach (MonoBehaviour m in AllBehaviours().OfType<MonoBehaviour>().Where(m => m._awoken && !m._started && m.enabled && m.gameObject.activeInHierarchy).ToList())
            {
                // As in Unity, a behaviour destroyed before its first frame (say, in its Awake) never starts.
                if (m._destroyed || _toDestroy.Any(d => d.Value <= Time.time && (ReferenceEquals(d.Key, m) || ReferenceEquals(d.Key, m.gameObject)))) continue;
                m._started = true;
                Call(m, "Start");
            }
        }

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject) == type) return LiveObjects().Where(g => includeInactive || g.activeInHierarchy).ToArray();
            return (Object[])Typed(type, LiveObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g._components).Where(c => type.IsInstanceOfType(c) && !c._destroyed));
        }

        // As in Unity, an array asked for by type is made with that element type, so that callers
        // may cast it to the derived array type.
        internal static Array Typed(Type type, IEnumerable<object> items)
        {
            List<object> list = items.ToList();
            Array a = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[(type, name)] = m;
        }

        /// <summary>Calls the named message on one component; true when it has such a method.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            catch (ArgumentException) { return false; }
            if (r is IEnumerator e2) StartCoroutine((MonoBehaviour)c, e2, null);
            return true;
        }
        internal static void Message(Component c, string name) { Call(c, name); }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go._components.ToList())
                if (!c._destroyed) any |= Call(c, name, arg);
            return any;
        }

        // ---- creation, activation and destruction ----
        internal static void ComponentAdded(Component c)
        {
            if (_building > 0) { _deferred.Add(c); return; }
            if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void AwakeDeferred()
        {
            List<Component> list = _deferred.ToList();
            _deferred.Clear();
            foreach (Component c in list)
                if (c is Behaviour b && !b._destroyed && b.gameObject.activeInHierarchy && !b._awoken) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            b._awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b._destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            if (_building > 0) return;
            List<Behaviour> after = go.ActiveBehaviours();
            foreach (Behaviour b in before.Except(after).ToList())
            {
                if (b._awoken && b.enabled) Call(b, "OnDisable");
                if (b is MonoBehaviour m) StopCoroutines(m, null);
            }
            foreach (Behaviour b in after.Except(before).ToList())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                if (!b._awoken) Wake(b);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj._destroyPending && t > 0f) return;
            obj._destroyPending = true;
            _toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go._components.ToList()) EndComponent(c, active);
                go._destroyed = true;
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
                _objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                EndComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject._components.Remove(c);
            }
            else if (!(obj is Component)) obj._destroyed = true;
        }

        static void EndComponent(Component c, bool active)
        {
            if (c is Behaviour b && b._awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour m) { StopCoroutines(m, null); CancelInvoke(m, null); }
            c._destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Every instance field is copied here, private ones included. Unity's clone of
                // such an object carries over only its serialized fields.
                CopyFields(original, copy, original.GetType(), typeof(Object), new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            _building++;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform))
                    {
                        if (sc is MonoBehaviour) CopyFields(sc, pair.Value, sc.GetType(), typeof(MonoBehaviour), map, false);
                        else { ((Component)pair.Value).CopyFrom(sc); CopyFields(sc, pair.Value, sc.GetType(), typeof(Component), map, true); }
                    }
                root.name = srcGo.name + "(Clone)";
                root.transform.position = position ?? srcGo.transform.position;
                root.transform.rotation = rotation ?? srcGo.transform.rotation;
                root.transform.localScale = srcGo.transform.localScale;
            }
            finally { _building--; }
            if (_building == 0) AwakeDeferred();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (Component c in src._components)
                if (!(c is Transform) && !c._destroyed)
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.AddInternal(nc);
                    if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                    map[c] = nc;
                    _deferred.Add(nc);
                }
            foreach (Transform child in src.transform._children.ToList())
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parentSet(go.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map, bool all)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map, 0));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type t = v.GetType();
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(Remap(e, map, depth + 1));
                return copy;
            }
            if (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(v, copy, t, typeof(object), map, false);
                return copy;
            }
            return v;
        }

        // ---- coroutines ----
        class Routine
        {
            public MonoBehaviour Owner;
            public string Name;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public IEnumerator Root;
            public object Wait;
            public float WaitUntil;
            public Coroutine Handle;
        }

        /// <summary>
        /// Nothing checks whether the owner's object is active. Unity refuses to start a coroutine
        /// on an inactive GameObject and logs an error instead.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var r = new Routine { Owner = owner, Name = name, Root = routine, Handle = new Coroutine() };
            r.Stack.Push(routine);
            _routines.Add(r);
            Advance(r);
            return r.Handle;
        }

        static void Advance(Routine r)
        {
            while (r.Stack.Count > 0)
            {
                IEnumerator e = r.Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; r.Stack.Clear(); break; }
                if (!more) { r.Stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Wait = y;
                if (y is WaitForSeconds w) r.WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            r.Handle.done = true;
            _routines.Remove(r);
        }

        static void StepRoutines(Type phase)
        {
            foreach (Routine r in _routines.ToList())
            {
                if (!_routines.Contains(r)) continue;
                if (r.Owner._destroyed) { _routines.Remove(r); continue; }
                object w = r.Wait;
                bool ready;
                if (phase != null) ready = w != null && w.GetType() == phase;
                else if (w is WaitForSeconds) ready = Time.time >= r.WaitUntil;
                else if (w is Coroutine c) ready = c.done;
                else ready = !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame);
                if (ready) Advance(r);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            _routines.RemoveAll(r => r.Owner == (object)owner && (name == null || r.Name == name));
        }

        // ---- Invoke ----
        class InvokeEntry { public MonoBehaviour Owner; public string Name; public float Due; }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name) { _invokes.RemoveAll(i => i.Owner == (object)owner && (name == null || i.Name == name)); }

        static void StepInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToList())
            {
                if (!_invokes.Contains(i) || i.Due > Time.time) continue;
                if (i.Owner._destroyed) { _invokes.Remove(i); continue; }
                _invokes.Remove(i);
                if (!Call(i.Owner, i.Name)) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Name + " couldn't be called.");
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
