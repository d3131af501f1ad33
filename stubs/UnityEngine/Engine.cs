// Stand-in for the Unity engine: the player loop that Unity itself would run. Host side (not
// Unity API): scenes registered by name, the frame loop (real time or as fast as possible),
// MonoBehaviour messages by reflection, coroutines, Invoke, Destroy, Instantiate, work queued
// from other threads, and the routing of host input (calls, clicks, typing, keys, pause).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> guiClicks = new HashSet<string>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static List<KeyValuePair<FieldInfo, object>> staticSnapshot;
        static int building;
        static string pendingScene;

        internal static bool mouseDown;
        internal static string activeScene = "";
        public static int frameCount { get; private set; }
        public static readonly List<string> errors = new List<string>();
        public static bool quiet;

        #region Host

        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>
        /// Starts the app as a fresh launch: a running app quits first, every object goes, the
        /// scripts' static fields get their first values back, and the named scene is built.
        /// PlayerPrefs and files stay.
        /// </summary>
        public static void Boot(string sceneName)
        {
            Quit();
            foreach (GameObject go in objects.ToList()) go.destroyed = true;
            objects.Clear();
            built.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            keysDown.Clear();
            guiClicks.Clear();
            while (mainThreadQueue.TryDequeue(out _)) { }
            errors.Clear();
            pendingScene = null;
            frameCount = 0;
            Time.Reset();
            EventSystem.current = new EventSystem();
            RestoreStatics();
            LoadSceneNow(sceneName);
        }

        static void RestoreStatics()
        {
            if (staticSnapshot == null)
            {
                staticSnapshot = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type t in typeof(Engine).Assembly.GetTypes())
                {
                    if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) continue;
                    if (t.IsGenericTypeDefinition) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsInitOnly) continue;
                        object v = f.GetValue(null);
                        staticSnapshot.Add(new KeyValuePair<FieldInfo, object>(f, v is Array a ? a.Clone() : v));
                    }
                }
                return;
            }
            foreach (var entry in staticSnapshot)
            {
                entry.Key.SetValue(null, entry.Value is Array a ? a.Clone() : entry.Value);
            }
        }

        public static void Post(Action action)
        {
            mainThreadQueue.Enqueue(action);
        }

        /// <summary>Runs frames with a fixed step for the given game time, as fast as possible.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / 0.02f);
            for (int i = 0; i < frames; i++) Frame(0.02f);
        }

        /// <summary>
        /// Runs fixed-step frames until the condition holds, sleeping a millisecond a frame so that
        /// network replies can arrive; false when maxSeconds of game time pass first.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Frame(0.02f);
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Runs frames in real time, about 60 a second, until stop is set.</summary>
        public static void RunRealtime(Func<bool> stop)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!stop())
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Min(now - last, 0.1));
                last = now;
                Thread.Sleep(16);
            }
        }

        public static void Frame(float dt)
        {
            frameCount++;
            Time.Advance(dt);

            while (mainThreadQueue.TryDequeue(out Action action)) Guard(action);

            foreach (InvokeEntry entry in invokes.Where(e => e.time <= Time.time).ToList())
            {
                if (!invokes.Remove(entry) || !Object.Alive(entry.owner)) continue;
                Guard(() => FindMethod(entry.owner.GetType(), entry.method, 0).Invoke(entry.owner, null));
            }

            // Only Start and Update are sent in this pass, and this loop never sends FixedUpdate
            // or LateUpdate, which Unity also calls each frame.
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!Runs(mb)) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
                if (Runs(mb)) Send(mb, "Update");
            }

            foreach (Coroutine c in coroutines.ToList())
            {
                if (Stopped(c)) continue;
                if (!c.endOfFrame && c.Ready()) Step(c);
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                // OnGUI goes out once per frame with no event pass, whereas Unity may call it
                // several times a frame, once per GUI event such as layout and repaint.
                if (Runs(mb)) Send(mb, "OnGUI");
            }

            foreach (Coroutine c in coroutines.ToList())
            {
                if (Stopped(c)) continue;
                if (c.endOfFrame)
                {
                    c.endOfFrame = false;
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);

            keysDown.Clear();
            guiClicks.Clear();
            mouseDown = false;

            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadSceneNow(sceneName);
            }

            foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        public static GameObject Find(string objectName)
        {
            return objects.LastOrDefault(go => go.name == objectName && go.activeInHierarchy && !go.destroyed)
                ?? objects.LastOrDefault(go => go.name == objectName && !go.destroyed);
        }

        public static T FindComponent<T>() where T : Component
        {
            return FindAll<T>().FirstOrDefault();
        }

        public static List<T> FindAll<T>() where T : Component
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        /// <summary>
        /// A UI element's persistent call: the public method of the first live component whose type
        /// has that name, with the argument converted to the parameter's type (an object argument
        /// is looked up by name).
        /// </summary>
        public static void Call(string componentType, string method, string argument = null)
        {
            Component target = objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components).FirstOrDefault(c => c.GetType().Name == componentType)
                ?? objects.SelectMany(go => go.components).FirstOrDefault(c => c.GetType().Name == componentType && !c.destroyed);
            if (target == null) throw new ArgumentException("no component " + componentType);
            MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1))
                ?? target.GetType().GetMethods().First(x => x.Name == method);
            object[] args = m.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray();
            m.Invoke(target, args);
        }

        static object Convert(string value, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                GameObject go = Find(value);
                return type == typeof(GameObject) ? go : go.components.FirstOrDefault(type.IsInstanceOfType);
            }
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A tap on the named object: its Button's listeners run with it as the selected object, a
        /// Toggle flips, or else OnMouseDown reaches its scripts when its collider, if any, is on.
        /// A name no object has is taken as an immediate-mode GUI button for the next frame.
        /// </summary>
        public static void Click(string objectName)
        {
            GameObject go = Find(objectName);
            if (go == null || !go.activeInHierarchy)
            {
                guiClicks.Add(objectName);
                return;
            }
            EventSystem.current.currentSelectedGameObject = go;
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            if (button != null)
            {
                if (button.interactable) Guard(button.onClick.Invoke);
            }
            else if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
                Guard(() => toggle.onValueChanged.Invoke(toggle.isOn));
            }
            else
            {
                // Unity sends OnMouseDown only to an object whose collider is hit, but here an
                // object with no collider at all still gets it.
                Collider2D collider = go.GetComponent<Collider2D>();
                if (collider != null && !collider.enabled) return;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (Runs(mb)) Send(mb, "OnMouseDown");
                }
            }
        }

        public static void TypeInto(string objectName, string text)
        {
            Find(objectName).GetComponent<InputField>().text = text;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void PressMouse()
        {
            mouseDown = true;
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Send(mb, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Send(mb, "OnApplicationQuit");
        }

        /// <summary>The texts a player would see: every enabled Text on an active object.</summary>
        public static List<string> ScreenTexts()
        {
            return objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .Select(go => go.GetComponent<Text>())
                .Where(t => t != null && t.enabled && !string.IsNullOrEmpty(t.text))
                .Select(t => t.name + ": " + t.text).ToList();
        }

        /// <summary>Makes a built object a prefab: kept out of the scene, never awoken.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                g.isAsset = true;
                objects.Remove(g);
                built.Remove(g);
            }
            return go;
        }

        internal static bool KeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static bool GuiClicked(string label)
        {
            return guiClicks.Contains(label);
        }

        #endregion

        #region Scenes

        internal static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        static void LoadSceneNow(string sceneName)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                DestroyNow(go);
            }
            activeScene = sceneName;
            building++;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                building--;
            }
            List<GameObject> fresh = built.ToList();
            built.Clear();
            foreach (GameObject go in fresh) Activate(go, false);
        }

        #endregion

        #region Objects

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0) built.Add(go);
        }

        internal static GameObject FindWithTag(string tag)
        {
            return objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy && !go.destroyed);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static bool Live(GameObject go)
        {
            return building == 0 && !go.isAsset && !go.destroyed;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Graphic).IsAssignableFrom(type) || type == typeof(RectTransform))
            {
                go.UseRectTransform();
                if (type == typeof(RectTransform)) return go.transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            if (c is MonoBehaviour) SerializedDefaults(c);
            go.components.Add(c);
            if (Live(go) && go.activeInHierarchy && c is MonoBehaviour mb) Wake(mb);
            return c;
        }

        /// <summary>
        /// What Unity's serializer gives a new component: null serialized strings, lists, arrays
        /// and [Serializable] objects are created empty.
        /// </summary>
        static void SerializedDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!Live(go)) return;
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) Activate(go, true);
            else if (wasActive && !isActive) Deactivate(go);
        }

        static void Activate(GameObject root, bool enableOnly)
        {
            foreach (GameObject go in Hierarchy(root).ToList())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed || !go.activeInHierarchy) continue;
                    if (!mb.awoken) Wake(mb);
                    else if (enableOnly && mb.enabled) Send(mb, "OnEnable");
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root).ToList())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    StopCoroutines(mb);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && Live(mb.gameObject) && mb.gameObject.activeInHierarchy)
            {
                Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && Live(go)) Deactivate(go);
                foreach (GameObject g in Hierarchy(go).ToList())
                {
                    // Components are only flagged as destroyed: this method never sends OnDestroy,
                    // which Unity sends to scripts as they are destroyed.
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Clones the whole hierarchy of a GameObject or of a component's GameObject. Every
        /// component is copied field by field, and references into the cloned hierarchy are
        /// pointed at the clones.
        /// </summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObject(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                {
                    // Remap gives back unchanged any value that is not an engine Object, an array
                    // or a generic list. So a [Serializable] class object in a field is shared by
                    // the original and the clone, whereas Unity's copy gives the clone its own
                    // instance.
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
            }
            clone.name = source.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
            if (building == 0 && clone.activeInHierarchy) Activate(clone, false);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        #endregion

        #region Messages, coroutines and Invoke

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            methodCache[key] = found;
            return found;
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            object result = null;
            Guard(() => result = m.Invoke(mb, args));
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on. The host can read
        /// what was thrown in errors.
        /// </summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                errors.Add(inner.ToString());
                Console.Error.WriteLine(inner);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        static bool Stopped(Coroutine c)
        {
            if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
            return c.done;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            c.yieldFrame = frameCount;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) c.endOfFrame = true;
            else if (y is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && e.method == method);
        }

        #endregion
    }
}
