// Stand-in for the Unity engine's player loop and scene loading: the host side that the start
// (example/) and the tests drive. It loads a registered scene, runs frames at a fixed step (Start,
// Update, clicks, Invoke, coroutines, OnGUI, end-of-frame Destroy), feeds input, and sends the
// pause and quit messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame advances time by this fixed step (30 frames a second, times timeScale),
        /// unlike Unity, where deltaTime follows the real time a frame took.
        /// </summary>
        public const float Step = 1f / 30f;
        public static readonly Vector2 DefaultTap = new Vector2(360, 700);
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested;
        public static string CurrentScene;

        internal static bool creatingAsset;
        static bool loading;
        static int frame;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static AsyncOperation pendingLoad;
        static string pendingScene;
        static GameObject clickTarget;
        internal static string guiClick;
        internal static List<string> guiButtons = new List<string>();

        sealed class MainThread : TaskScheduler
        {
            static readonly MainThread scheduler = new MainThread();
            readonly Queue<Task> queue = new Queue<Task>();

            public static void Run(Action body)
            {
                Task task = new Task(body);
                task.Start(scheduler);
                while (true)
                {
                    Task next;
                    lock (scheduler.queue)
                    {
                        if (scheduler.queue.Count == 0) break;
                        next = scheduler.queue.Dequeue();
                    }
                    scheduler.TryExecuteTask(next);
                }
                task.GetAwaiter().GetResult();
            }

            protected override void QueueTask(Task task)
            {
                lock (queue)
                {
                    queue.Enqueue(task);
                }
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return false;
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queue)
                {
                    return queue.ToArray();
                }
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int lastFrame;
            public bool done;
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        // ----------------------------------------------------------------------------------------
        // Host surface: scenes, frames, input, pause and quit

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Builds an asset (a prefab): an object outside the scene that only Instantiate brings in.
        /// </summary>
        public static GameObject Asset(string name)
        {
            creatingAsset = true;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                creatingAsset = false;
            }
        }

        /// <summary>
        /// Unloads the current scene, builds the named one and sends Awake and OnEnable to its active
        /// objects; Start follows on the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            // Unloaded objects are only marked destroyed, so their scripts get neither OnDisable
            // nor OnDestroy; a Unity scene unload sends both.
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            CurrentScene = name;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy) WakeOwn(go);
            }
        }

        /// <summary>
        /// Forgets every scene object, timer and input, the plugins' sign-in and initialisation, and
        /// reloads PlayerPrefs from its file, as a new start of the program would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            pendingLoad = null;
            clickTarget = null;
            guiClick = null;
            guiButtons.Clear();
            Errors.Clear();
            QuitRequested = false;
            CurrentScene = null;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.Reload();
            Advertisements.Advertisement.initialized = false;
            GooglePlayGames.PlayGamesPlatform.instance = null;
            Social.Active = null;
            GPaymnetManagerExample.isInited = false;
        }

        /// <summary>
        /// Runs one frame on the main thread; task continuations that the frame's code schedules
        /// (the cloud stand-in's ContinueWith) run at its end, on the same thread.
        /// </summary>
        public static void Frame()
        {
            MainThread.Run(FrameBody);
        }

        static void FrameBody()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.started && mb.awakened && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "Update", null);
            }

            if (clickTarget != null) Press(clickTarget);
            clickTarget = null;

            foreach (Invocation inv in invokes.ToArray())
            {
                if (Time.time < inv.due) continue;
                invokes.Remove(inv);
                if (inv.owner && inv.owner.gameObject.activeInHierarchy) Call(inv.owner, inv.method, null);
            }

            foreach (Routine r in routines.ToArray())
            {
                if (r.done || !r.owner || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.lastFrame < frame && Ready(r))
                {
                    Advance(r);
                    if (r.done) routines.Remove(r);
                }
            }

            guiButtons.Clear();
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnGUI", null);
            }
            guiClick = null;

            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();

            if (pendingLoad != null)
            {
                if (pendingLoad.progress < 0.9f)
                {
                    // Progress rises by 0.1 a frame, capped at 0.9. The frame that finds it at 0.9
                    // loads the scene and only then sets isDone, so a load takes about ten frames
                    // whatever the scene holds, unlike Unity's background loading.
                    pendingLoad.progress = Mathf.Min(0.9f, pendingLoad.progress + 0.1f);
                }
                else
                {
                    AsyncOperation op = pendingLoad;
                    pendingLoad = null;
                    LoadScene(pendingScene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }

            PlayerPrefs.Flush();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// A press and release of the mouse button at a point of the screen (pixels).
        /// </summary>
        public static void Tap(Vector2 at)
        {
            Hold(at, 0);
        }

        public static void Hold(Vector2 at, float seconds)
        {
            Input.Press(at);
            Frame();
            Input.Keep();
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 1; i < frames; i++) Frame();
            Input.Release();
            Frame();
            Input.Clear();
        }

        /// <summary>
        /// Presses the named active object as a touch on it would: the pointer goes down on it (so
        /// it is over UI that frame), then its Button's onClick runs if interactable, or its
        /// OnMouseDown. A button drawn by OnGUI is pressed by its label. False if nothing has that
        /// name.
        /// </summary>
        public static bool Click(string name)
        {
            GameObject target = Find(name, false);
            if (target == null)
            {
                if (!guiButtons.Contains(name)) return false;
                guiClick = name;
                Frame();
                return true;
            }
            Input.Press(target.transform is RectTransform rt ? rt.ScreenRect().center : DefaultTap);
            clickTarget = target;
            Frame();
            Input.Release();
            Frame();
            Input.Clear();
            return true;
        }

        public static void KeyEscape()
        {
            Input.escape = true;
            Frame();
            Input.Clear();
        }

        public static bool Type(string name, string text)
        {
            GameObject target = Find(name, false);
            InputField field = target == null ? null : target.GetComponent<InputField>();
            if (field == null) return false;
            field.text = text;
            return true;
        }

        public static void Pause()
        {
            Broadcast("OnApplicationPause", true);
            PlayerPrefs.Save();
        }

        public static void Resume()
        {
            Broadcast("OnApplicationPause", false);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The first scene object with that name, active ones only unless includeInactive.
        /// </summary>
        public static GameObject Find(string name, bool includeInactive = true)
        {
            foreach (GameObject go in objects)
            {
                if (go.name == name && !go.destroyed && (includeInactive || go.activeInHierarchy)) return go;
            }
            return null;
        }

        /// <summary>
        /// The screen as text: the active objects' texts, fills and buttons, under one object or all.
        /// </summary>
        public static string Show(string name = null)
        {
            StringBuilder sb = new StringBuilder();
            if (name != null)
            {
                GameObject go = Find(name);
                if (go == null) return "no object named " + name + "\n";
                Describe(go, sb, 0);
            }
            else
            {
                foreach (GameObject go in objects)
                {
                    if (go.transform.parent == null) Describe(go, sb, 0);
                }
                foreach (string label in guiButtons) sb.Append("[").Append(label).Append("] (GUI button)\n");
            }
            return sb.ToString();
        }

        static void Describe(GameObject go, StringBuilder sb, int depth)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            List<string> parts = new List<string>();
            foreach (Component c in go.components)
            {
                if (c.destroyed) continue;
                if (c is Text t && t.enabled && !string.IsNullOrEmpty(t.text)) parts.Add("\"" + t.text.Replace("\n", " | ") + "\"");
                else if (c is TextMesh tm && !string.IsNullOrEmpty(tm.text)) parts.Add("\"" + tm.text + "\"");
                else if (c is InputField f) parts.Add("input \"" + f.text + "\"");
                else if (c is Image i && i.enabled && i.fillAmount < 1f) parts.Add("fill " + i.fillAmount.ToString("0.00"));
                else if (c is Button b) parts.Add(b.interactable ? "[button]" : "[button, disabled]");
            }
            if (parts.Count > 0) sb.Append(' ', depth * 2).Append(go.name).Append(": ").Append(string.Join(" ", parts)).Append('\n');
            foreach (Transform child in go.transform) Describe(child.gameObject, sb, parts.Count > 0 ? depth + 1 : depth);
        }

        // ----------------------------------------------------------------------------------------
        // Engine internals used by the stand-in types

        internal static List<GameObject> SceneObjects()
        {
            return objects;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (!loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (loading) return;
            WakeOwn(go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        static void WakeOwn(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.destroyed) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void Deactivate(GameObject go)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awakened && mb.enabled && !c.destroyed) Call(mb, "OnDisable", null);
            }
            routines.RemoveAll(r => r.owner.gameObject == go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Destroying sends OnDisable to scripts on an active object but never OnDestroy, which
        /// Unity calls on each awakened script it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.inScene && go.activeInHierarchy) Deactivate(go);
                if (go.transform.parent != null) go.transform.SetParentRaw(null);
                MarkDestroyed(go);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awakened && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb) list.Add(mb);
                }
            }
            return list;
        }

        static void Broadcast(string method, object arg)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, method, arg);
            }
        }

        /// <summary>
        /// An exception in a click handler is printed and kept, as Unity's EventSystem logs it, and
        /// play goes on.
        /// </summary>
        static void Press(GameObject target)
        {
            if (target.destroyed) return;
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                if (button.interactable && button.enabled)
                {
                    try { button.onClick.Invoke(); }
                    catch (Exception e) { Fail(e); }
                }
                else Console.WriteLine("[input] " + target.name + " is not interactable");
            }
            else
            {
                // OnMouseDown is sent straight to the clicked object, with no collider or physics
                // ray needed; Unity sends it only to objects whose collider is under the pointer.
                target.SendMessage("OnMouseDown");
            }
        }

        internal static List<GameObject> RaycastUI(Vector2 point)
        {
            List<GameObject> hits = new List<GameObject>();
            if (clickTarget != null)
            {
                hits.Add(clickTarget);
                return hits;
            }
            // Without a click target, hits come in reverse order of creation rather than by canvas
            // sort order and depth. Every active object with a laid-out rect counts, not only
            // graphics marked as raycast targets as with Unity's GraphicRaycaster.
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (go.activeInHierarchy && go.transform is RectTransform rt && rt.screenRect.HasValue && rt.screenRect.Value.Contains(point)) hits.Add(go);
            }
            return hits;
        }

        /// <summary>
        /// Calls a method by name, public or private, as Unity's messages do; an exception in game
        /// code is printed and kept in Errors, and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        internal static void Fail(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            Errors.Add(text);
            Console.WriteLine("[exception] " + text);
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) found = m;
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        // ----------------------------------------------------------------------------------------
        // Coroutines, Invoke, scene loading and Instantiate

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            Advance(r);
            if (!r.done) routines.Add(r);
            return new Coroutine(() => r.done, () => { r.done = true; routines.Remove(r); });
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
        }

        static void Advance(Routine r)
        {
            r.lastFrame = frame;
            try
            {
                if (!r.body.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                r.done = true;
                Fail(e);
                return;
            }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return Time.time >= r.until - 0.0001f;
            if (r.wait is AsyncOperation op) return op.isDone;
            if (r.wait is Coroutine c) return c.IsDone();
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay - 0.0001f });
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                // Only fields that hold an Object or a UnityEvent directly are pointed at the
                // copies. A reference inside an array, list or nested class keeps pointing at the
                // original, whereas Unity remaps those as well.
                if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            }
            if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.tag = source.tag;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component cc = (Component)c.CloneRaw();
                if (cc is Transform t) t.ResetHierarchy();
                if (cc is MonoBehaviour mb) mb.awakened = mb.started = false;
                copy.AddRaw(cc);
                map[c] = cc;
            }
            copy.transform.SetParentRaw(parent);
            if (!source.activeSelf) copy.SetActive(false);
            copy.inScene = true;
            objects.Add(copy);
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is UnityEvent e) f.SetValue(c, e.CloneFor(map));
                }
            }
        }
    }
}
