// Stands in for the Unity engine's player loop: the object registry, messages by name, the frame (Start, Update,
// coroutines, Invoke, LateUpdate, end of frame, deferred Destroy, level loading), cloning for Instantiate, and the
// mouse as the start (player/) drives it. Tests call Runtime.Reset(dataDir) for a fresh engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.Internal
{
    public static class Runtime
    {
        /// <summary>The fixed frame step of simulated time.</summary>
        public const float FrameStep = 1f / 30f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        private static readonly HashSet<long> triggerPairs = new HashSet<long>();
        private static int buildDepth;
        private static string pendingLevel;
        private static GameObject pressed;
        private static readonly Queue<Action> inputQueue = new Queue<Action>();

        /// <summary>Builds a scene by name; by default the start's Scenes.Build (found by reflection).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>The data folder (PlayerPrefs file, Application.persistentDataPath).</summary>
        public static string DataPath { get; private set; }

        /// <summary>Exceptions thrown by game code during messages and coroutines (logged to stderr, as Unity logs them).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>Destroys every object and resets time, input, prefs (loaded from dataDir; a fresh temp folder when
        /// null) and the loaded level. The next scene is then built by LoadScene.</summary>
        public static void Reset(string dataDir = null)
        {
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (go.transform.parentTransform == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
            }
            Objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            triggerPairs.Clear();
            inputQueue.Clear();
            Errors.Clear();
            buildDepth = 0;
            pendingLevel = null;
            pressed = null;
            QuitRequested = false;
            if (dataDir == null)
            {
                dataDir = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            }
            Directory.CreateDirectory(dataDir);
            DataPath = Path.GetFullPath(dataDir);
            Time.ResetClock();
            Input.ResetState();
            Application.loadedLevelName = "";
            PlayerPrefs.Load();
            Resources.Clear();
        }

        // ---------------------------------------------------------------- registry and activation

        /// <summary>Makes a root object a prefab: kept out of the scene (never active there).</summary>
        public static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        /// <summary>Holds back Awake/OnEnable while a scene or clone is put together (as Unity loads a scene whole).</summary>
        public static void BeginBuild() { buildDepth++; }

        public static void EndBuild()
        {
            if (buildDepth > 0 && --buildDepth == 0)
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    Sync(mb);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Sync(mb);
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            if (buildDepth > 0)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Sync(mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                RefreshActive(t.gameObject);
            }
        }

        /// <summary>Sends Awake/OnEnable/OnDisable as the behaviour's object and enabled state now ask.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (buildDepth > 0 || mb.destroyed || mb.owner == null)
            {
                return;
            }
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null, false);
                if (mb.destroyed)
                {
                    return;
                }
                active = mb.owner.activeInHierarchy;
            }
            bool on = active && mb.enabledValue && mb.awoken;
            if (on != mb.notifiedEnabled)
            {
                mb.notifiedEnabled = on;
                CallMessage(mb, on ? "OnEnable" : "OnDisable", null, false);
            }
            if (!mb.owner.activeInHierarchy)
            {
                StopCoroutines(mb, c => true);
            }
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || (n == 1) == withArg)
                        {
                            found = m;
                        }
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }

        /// <summary>Calls the named method (any visibility) on the behaviour; an IEnumerator result is started as a
        /// coroutine unless asked for. Exceptions are logged, as Unity does.</summary>
        internal static object CallMessage(MonoBehaviour mb, string name, object arg, bool returnEnumerator)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, arg != null);
            if (m == null)
            {
                return null;
            }
            object result;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e, mb.GetType().Name + "." + name);
                return null;
            }
            catch (Exception e)
            {
                LogException(e, mb.GetType().Name + "." + name);
                return null;
            }
            if (!returnEnumerator && result is IEnumerator routine)
            {
                // Any message that returns an IEnumerator runs as a coroutine here, Awake and
                // Update included. Unity allows this for Start and some event messages but reports
                // an error for Awake, Update, FixedUpdate and LateUpdate.
                StartCoroutine(mb, routine, null);
                return null;
            }
            return result;
        }

        public static void LogException(Exception e, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    CallMessage(mb, name, arg, false);
                }
            }
        }

        internal static void SendMessageTo(GameObject go, string name, object arg)
        {
            if (go != null && !go.destroyed)
            {
                SendMessage(go, name, arg);
            }
        }

        private static void Broadcast(string name, object arg, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && when(mb))
                {
                    CallMessage(mb, name, arg, false);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string byName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, byName = byName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.child = null;
            co.endOfFrame = false;
            co.until = -1f;
            co.yieldFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e, co.owner.GetType().Name + " coroutine");
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object y = co.routine.Current;
            // Any yielded value not matched below, null included, resumes on the next frame. Unity
            // instead waits on values such as an AsyncOperation until they finish.
            if (y is WaitForSeconds w)
            {
                co.until = Time.time + w.seconds;
            }
            else if (y is WaitForSecondsRealtime r)
            {
                co.until = Time.realtimeSinceStartup + r.seconds;
                co.realtime = true;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.endOfFrame = true;
            }
            else if (y is Coroutine c)
            {
                co.child = c;
            }
            else if (y is IEnumerator nested)
            {
                co.child = StartCoroutine(co.owner, nested, null);
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.child == co && !waiter.done)
                {
                    Step(waiter);
                }
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.done || co.endOfFrame)
            {
                return false;
            }
            if (co.child != null)
            {
                return co.child.done && co.child.routine != null;
            }
            if (co.yieldFrame >= Time.frameCount)
            {
                return false;
            }
            return co.until < 0f || (co.realtime ? Time.realtimeSinceStartup : Time.time) >= co.until - 0.0001f;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == owner && which(co))
                {
                    co.done = true;
                    co.routine = null;
                    coroutines.Remove(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || Time.time < e.at - 0.0001f)
                {
                    continue;
                }
                if (e.target.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.at += e.repeat;
                }
                else
                {
                    invokes.Remove(e);
                }
                CallMessage(e.target, e.method, null, false);
            }
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>Runs one frame of FrameStep seconds.</summary>
        public static void Frame()
        {
            // Every frame passes the same FrameStep to Time.Advance, so game time moves in 1/30 s
            // steps however long the frame really takes, unlike Unity, whose frame times follow
            // the real clock.
            Time.Advance(FrameStep);
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.notifiedEnabled && !mb.destroyed)
                    {
                        mb.started = true;
                        any = true;
                        CallMessage(mb, "Start", null, false);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
            // FixedUpdate is sent exactly once per frame here, unlike Unity, which runs it on its
            // own fixed timestep and so may call it zero or several times in one frame. Both skip
            // it while timeScale is 0.
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate", null, Running);
            }
            // Trigger messages go out on every frame even when timeScale is 0. In Unity they come
            // from the physics step, so they stop while time is frozen.
            Physics2D.SendTriggers(triggerPairs);
            // Only one queued mouse action runs per frame, so the Press and Release that Click
            // queues land on separate frames. The receiving object is whatever the caller names,
            // unlike Unity, which raycasts from the real pointer to find it.
            if (inputQueue.Count > 0)
            {
                inputQueue.Dequeue()();
            }
            MouseMessages();
            Broadcast("Update", null, Running);
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (Ready(co))
                {
                    Step(co);
                }
            }
            Broadcast("LateUpdate", null, Running);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.endOfFrame && !co.done)
                {
                    Step(co);
                }
            }
            ProcessDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            PlayerPrefs.Flush();
        }

        private static bool Running(MonoBehaviour mb) { return mb.started && mb.notifiedEnabled; }

        /// <summary>Runs frames for the given seconds of game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001f));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Nothing pending: no Start to send, running coroutine, one-shot Invoke, Destroy, level load or input.</summary>
        public static bool IsIdle
        {
            get
            {
                return coroutines.Count == 0 && pendingLevel == null && inputQueue.Count == 0 && delayedDestroy.Count == 0
                    && pendingDestroy.Count == 0 && !invokes.Exists(i => i.repeat <= 0f)
                    && !behaviours.Exists(mb => !mb.started && mb.notifiedEnabled);
            }
        }

        /// <summary>Runs frames until idle or maxSeconds have passed; true when idle.</summary>
        public static bool RunUntilIdle(float maxSeconds = 1f)
        {
            int frames = (int)Math.Round(maxSeconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                if (IsIdle)
                {
                    return true;
                }
                Frame();
            }
            return IsIdle;
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
            {
                if (Time.time >= delayedDestroy[i].Value - 0.0001f)
                {
                    pendingDestroy.Add(delayedDestroy[i].Key);
                    delayedDestroy.RemoveAt(i);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Quiet(mb);
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                return;
            }
            if (obj is Component comp && !(obj is Transform))
            {
                if (comp is MonoBehaviour mb)
                {
                    Quiet(mb);
                }
                comp.destroyed = true;
                comp.owner?.components.Remove(comp);
                return;
            }
            // Destroying a Transform on its own silently does nothing here, unlike Unity, which
            // refuses it and logs an error.
            if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        private static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.transform.children)
            {
                Subtree(t.gameObject, into);
            }
        }

        private static void Quiet(MonoBehaviour mb)
        {
            if (mb.destroyed)
            {
                return;
            }
            StopCoroutines(mb, c => true);
            invokes.RemoveAll(i => i.target == (object)mb);
            if (mb.notifiedEnabled)
            {
                mb.notifiedEnabled = false;
                CallMessage(mb, "OnDisable", null, false);
            }
            if (mb.awoken)
            {
                CallMessage(mb, "OnDestroy", null, false);
            }
            StopCoroutines(mb, c => true);
            behaviours.Remove(mb);
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestLoad(string name)
        {
            pendingLevel = name;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad (prefabs are assets and stay), then builds the scene (Scenes.Build) at once
        /// and sends Awake/OnEnable to it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad && !go.isAsset)
                {
                    DestroyNow(go);
                }
            }
            Objects.RemoveAll(g => g.destroyed);
            Application.loadedLevelName = name;
            Action<string> builder = SceneBuilder;
            if (builder == null)
            {
                MethodInfo build = Type.GetType("Scenes")?.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
                builder = build == null ? null : (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), build);
            }
            BeginBuild();
            try
            {
                builder?.Invoke(name);
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e, "building scene " + name);
            }
            finally
            {
                EndBuild();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused, mb => mb.notifiedEnabled);
        }

        /// <summary>Sends OnApplicationQuit to every behaviour and saves PlayerPrefs.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null, mb => mb.awoken);
            PlayerPrefs.Save();
        }

        // ---------------------------------------------------------------- lookup

        internal static GameObject Find(string path)
        {
            bool anchored = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Objects)
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentTransform;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!anchored || t.parentTransform == null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>"a/b/c" path of an object from its root.</summary>
        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parentTransform; t != null; t = t.parentTransform)
            {
                p = t.name + "/" + p;
            }
            return p;
        }

        /// <summary>Root objects in creation order (the scene hierarchy).</summary>
        public static List<GameObject> Roots()
        {
            return Objects.FindAll(g => !g.destroyed && g.transform.parentTransform == null);
        }

        internal static T[] Collect<T>(GameObject go, bool recurse, bool includeInactive, bool firstOnly)
        {
            List<Component> found = Collect(go, typeof(T), recurse, includeInactive, firstOnly);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        internal static List<Component> Collect(GameObject go, Type type, bool recurse, bool includeInactive, bool firstOnly)
        {
            List<Component> found = new List<Component>();
            CollectInto(go, type, recurse, includeInactive, firstOnly, found);
            return found;
        }

        private static void CollectInto(GameObject go, Type type, bool recurse, bool includeInactive, bool firstOnly, List<Component> found)
        {
            if (recurse && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            if (recurse)
            {
                foreach (Transform t in go.transform.children)
                {
                    CollectInto(t.gameObject, type, true, includeInactive, firstOnly, found);
                    if (firstOnly && found.Count > 0)
                    {
                        return;
                    }
                }
            }
        }

        // ---------------------------------------------------------------- mouse, driven by the start

        /// <summary>Presses the mouse at a screen point on the next frame; OnMouseDown goes to target (may be null).</summary>
        public static void Press(GameObject target, Vector3 screenPoint)
        {
            inputQueue.Enqueue(() =>
            {
                Input.SetMouse(true, screenPoint);
                pressed = target;
                if (target != null)
                {
                    SendMessage(target, "OnMouseDown", null);
                }
            });
        }

        /// <summary>Moves the held mouse on the next frame (OnMouseDrag to the pressed object).</summary>
        public static void MovePointer(Vector3 screenPoint)
        {
            inputQueue.Enqueue(() => Input.SetMouse(Input.held, screenPoint));
        }

        /// <summary>Releases the mouse on the next frame: OnMouseUp to the pressed object, and OnMouseUpAsButton when
        /// released over it (target is what lies under the pointer).</summary>
        public static void Release(GameObject target, Vector3 screenPoint)
        {
            inputQueue.Enqueue(() =>
            {
                Input.SetMouse(false, screenPoint);
                GameObject was = pressed;
                pressed = null;
                if (was != null && !was.destroyed)
                {
                    SendMessage(was, "OnMouseUp", null);
                    if (was == target)
                    {
                        SendMessage(was, "OnMouseUpAsButton", null);
                    }
                }
            });
        }

        private static void MouseMessages()
        {
            if (pressed != null && !pressed.destroyed && Input.held && Input.downFrame != Time.frameCount)
            {
                SendMessage(pressed, "OnMouseDrag", null);
            }
        }

        /// <summary>Clicks an object: press on it for one frame, release on the next.</summary>
        public static void Click(GameObject target)
        {
            Vector3 p = Camera.ScreenPointOf(target);
            Press(target, p);
            Frame();
            Release(target, p);
            Frame();
        }

        // ---------------------------------------------------------------- Instantiate

        internal static T Instantiate<T>(T original, Transform parent, bool place, Vector3 pos, Quaternion rot) where T : Object
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                return (T)original.CloneAsset();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            BeginBuild();
            try
            {
                copy = CloneObject(root, map);
                copy.name = root.name + "(Clone)";
                copy.isAsset = false;
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                    }
                }
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                else
                {
                    copy.transform.localPosition = root.transform.position;
                    copy.transform.localRotation = root.transform.rotation;
                }
                if (place)
                {
                    copy.transform.position = pos;
                    copy.transform.rotation = rot;
                }
            }
            finally
            {
                buildDepth--;
            }
            if (buildDepth == 0)
            {
                RefreshActive(copy);
            }
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelfValue;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = go;
                go.components.Add(n);
                map[c] = n;
                if (n is Behaviour b)
                {
                    b.enabledValue = ((Behaviour)c).enabledValue;
                }
                if (n is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
            }
            foreach (Transform t in src.transform.children)
            {
                if (!t.destroyed)
                {
                    GameObject child = CloneObject(t.gameObject, map);
                    child.transform.parentTransform = go.transform;
                    go.transform.children.Add(child.transform);
                }
            }
            return go;
        }

        private static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        /// <summary>Copies the fields Unity would serialize (all fields of engine types), re-pointing references into
        /// the clone and copying arrays, lists and [Serializable] objects.</summary>
        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f))
                    {
                        continue;
                    }
                    if (f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engine));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsStatic || f.IsLiteral || f.IsInitOnly)
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return SerializableType(f.FieldType);
        }

        internal static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays and lists pass whenever their element type passes, so jagged arrays and lists
            // of lists count as serializable and are copied into a clone. Unity serializes
            // neither, so it does not copy them on Instantiate.
            if (t.IsArray)
            {
                return SerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return IsEngineType(t) || Marked(t);
            }
            return Marked(t) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (v is Object o)
            {
                object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, engine), i);
                }
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    list.Add(CopyValue(e, map, depth + 1, engine));
                }
                return list;
            }
            if (t.IsValueType || engine || depth > 7 || !Marked(t))
            {
                return v;
            }
            object known;
            // A [Serializable] object reached twice during one Instantiate maps to one shared
            // copy. Unity's serializer stores such plain classes by value, so after Instantiate
            // each field holds its own object.
            if (map.TryGetValue(v, out known))
            {
                return known;
            }
            object plain = Activator.CreateInstance(t, true);
            map[v] = plain;
            CopyFields(v, plain, t, map, depth + 1);
            return plain;
        }
    }
}
