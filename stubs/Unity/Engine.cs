/*
 * Stand-in for the Unity player loop, driven by the host (the start program or a test): it loads
 * the scenes the host registers, runs frames of fixed length on a simulated clock, passes on
 * clicks and touches, and prints the screen. Exceptions in the scripts are caught and logged, as
 * Unity does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;

namespace UnityEngine
{
    /// <summary>
    /// Scenes and prefabs are builder callbacks registered by name. Objects created while a scene
    /// builds become its roots, and once building ends the active scripts below them are woken.
    /// Frame then drives the woken scripts in a fixed order over shared lists of behaviours,
    /// invocations, coroutines, tweens and trigger contacts, and each of these is emptied when a
    /// scene unloads. Reset clears the registrations too, so a host calls it before registering
    /// scenes and prefabs, not after.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by exactly this amount, whereas in Unity the frame length
        /// varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static float now;
        public static readonly List<string> errors = new List<string>();
        public static event Action<string> Reported;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Tween> tweens = new List<Tween>();
        /// <summary>
        /// This generator is seeded with 1 again on every Reset, so random values repeat from run
        /// to run, unlike Unity, which seeds its generator differently at each launch.
        /// </summary>
        internal static System.Random random = new System.Random(1);
        internal static AsyncOperation pendingLoad;
        internal static Touch[] touches = new Touch[0];

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly Queue<Touch[]> touchQueue = new Queue<Touch[]>();
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static bool loading;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Func<bool> ready;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        /// <summary>A new run of the player: nothing loaded, the clock at zero, saved preferences read again.</summary>
        public static void Reset()
        {
            UnloadScene();
            scenes.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            tweens.Clear();
            errors.Clear();
            touchQueue.Clear();
            touches = new Touch[0];
            pendingLoad = null;
            now = 0;
            random = new System.Random(1);
            Physics2D.ignored.Clear();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
        }

        internal static GameObject GetPrefab(string path)
        {
            if (!prefabs.ContainsKey(path) && prefabBuilders.ContainsKey(path))
            {
                bool wasLoading = loading;
                loading = false;
                prefabs[path] = prefabBuilders[path]();
                loading = wasLoading;
            }
            return prefabs.ContainsKey(path) ? prefabs[path] : null;
        }

        /// <summary>Unloads the current scene and loads the named one, then wakes its active objects.</summary>
        public static void LoadScene(string name)
        {
            UnloadScene();
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject root in roots.ToArray())
            {
                AwakeTree(root);
            }
        }

        private static void UnloadScene()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Only OnDestroy is sent when a scene unloads; Unity sends OnDisable to active
                // scripts before it.
                Call(behaviour, "OnDestroy");
            }
            behaviours.Clear();
            roots.Clear();
            routines.Clear();
            invocations.Clear();
            contacts.Clear();
            tweens.Clear();
        }

        internal static void OnCreated(GameObject go)
        {
            if (loading)
            {
                roots.Add(go);
            }
        }

        internal static bool InScene(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return roots.Contains(t.gameObject);
        }

        /// <summary>Calls Awake on the not yet woken scripts of every active object below go.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (loading || !go.activeInHierarchy || !InScene(go))
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviours.Add(behaviour);
                    // Only Awake is called here; Unity follows Awake with OnEnable for each
                    // enabled script, and no OnEnable is sent at all.
                    Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>Copies a hierarchy with its components' fields; references into it point into the copy.</summary>
        internal static GameObject Copy(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = false;
            GameObject copy = CopyTree(source, map);
            copy.name += "(Clone)";
            loading = wasLoading;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.transform.Attach(parent);
            AwakeTree(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool own = type.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in type.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || (!own && !field.IsPublic))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (value is Object unityObject)
                    {
                        field.SetValue(to, map.ContainsKey(unityObject) ? map[unityObject] : unityObject);
                    }
                    else if (value is Object[] array)
                    {
                        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            copy.SetValue(array[i] != null && map.ContainsKey(array[i]) ? map[array[i]] : array[i], i);
                        }
                        field.SetValue(to, copy);
                    }
                    else if (value == null || value is string || field.FieldType.IsValueType || !own)
                    {
                        // Lists and other class-typed fields of the game's own types are skipped,
                        // so they keep what the clone's constructor set, whereas Unity's
                        // Instantiate copies serialized lists and serializable classes.
                        field.SetValue(to, value is Array values ? values.Clone() : value);
                    }
                }
            }
        }

        /// <summary>A path from a scene root; a part "#n" takes the n-th child, for children that share a name.</summary>
        internal static Transform FindPath(string path)
        {
            string[] parts = path.Split('/');
            Transform current = roots.Select(r => r.transform).FirstOrDefault(r => r.name == parts[0]);
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                int index;
                current = parts[i].StartsWith("#") && int.TryParse(parts[i].Substring(1), out index) && index < current.childCount
                    ? current.GetChild(index) : current.Find(parts[i]);
            }
            return current;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                errors.Add("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        private static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogException(routine.owner, "coroutine", e);
                return false;
            }
            object wait = routine.body.Current;
            if (wait is WaitForSeconds seconds)
            {
                float due = now + seconds.seconds;
                routine.ready = () => now >= due - 0.0001f;
            }
            else if (wait is AsyncOperation operation)
            {
                routine.ready = () => operation.isDone;
            }
            else
            {
                // Any other yielded value, a nested Coroutine or WaitForEndOfFrame included, waits
                // just one frame here, while Unity waits for a yielded coroutine to finish.
                int frame = Frames;
                routine.ready = () => Frames > frame;
            }
            return true;
        }

        internal static void StopInactiveCoroutines()
        {
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = now + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == owner && i.method == method);
        }

        public static int Frames { get; private set; }

        /// <summary>One frame: physics triggers, Start, Update, Invoke, coroutines, tweens, then a scene switch.</summary>
        public static void Frame()
        {
            Frames++;
            now += FrameTime;
            touches = touchQueue.Count > 0 ? touchQueue.Dequeue() : new Touch[0];
            Physics2D.Step(contacts);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            // No FixedUpdate or LateUpdate is called; Unity runs FixedUpdate on its own timestep
            // and LateUpdate after all Update calls.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.due <= now + 0.0001f && invocations.Contains(invocation))
                {
                    if (invocation.repeat > 0)
                    {
                        invocation.due += invocation.repeat;
                    }
                    else
                    {
                        invocations.Remove(invocation);
                    }
                    Call(invocation.owner, invocation.method);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.ready() && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Advance(FrameTime);
            }
            if (pendingLoad != null)
            {
                pendingLoad.Advance();
            }
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Calls a script's method by name (private ones too), logging what it throws.</summary>
        internal static void Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo info = Method(target.GetType(), method, args.Length);
            if (info == null)
            {
                return;
            }
            try
            {
                info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(target, method, e.InnerException);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Method(Type type, string name, int arguments)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(AllInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
                }
                methods[(type, name)] = info;
            }
            return info;
        }

        internal static void LogException(Object target, string where, Exception e)
        {
            errors.Add(e.GetType().Name + " in " + target.GetType().Name + "." + where + ": " + e.Message);
            Report("error: " + errors[errors.Count - 1]);
        }

        internal static void Report(string line)
        {
            Reported?.Invoke(line);
        }

        /// <summary>A player's click: a Button's onClick, or a Toggle flipped.</summary>
        public static string Click(string path)
        {
            Transform target = FindPath(path);
            if (target == null)
            {
                return "no object at " + path;
            }
            if (!target.gameObject.activeInHierarchy)
            {
                return path + " is not shown";
            }
            UI.Button button = target.GetComponent<UI.Button>();
            UI.Toggle toggle = target.GetComponent<UI.Toggle>();
            if (button != null && button.enabled)
            {
                Guard(button, () => button.onClick.Invoke());
                return null;
            }
            if (toggle != null && toggle.enabled)
            {
                Guard(toggle, () => toggle.isOn = !toggle.isOn);
                return null;
            }
            return path + (button != null ? " is disabled" : " is not clickable");
        }

        private static void Guard(Object target, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(target, "onClick", e);
            }
        }

        /// <summary>A touch that moves by dx, then ends, over the next three frames.</summary>
        public static void Swipe(float dx)
        {
            touchQueue.Enqueue(new[] { new Touch { phase = TouchPhase.Began } });
            touchQueue.Enqueue(new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0) } });
            touchQueue.Enqueue(new[] { new Touch { phase = TouchPhase.Ended } });
        }

        /// <summary>The active hierarchy, a line an object, with what each one shows.</summary>
        public static string Dump()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in roots)
            {
                Dump(root.transform, root.name, text);
            }
            return text.ToString();
        }

        private static void Dump(Transform t, string path, StringBuilder text)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            StringBuilder line = new StringBuilder(path);
            foreach (Component component in t.gameObject.components)
            {
                string shown = component is IShown s ? s.Shown() : null;
                if (!string.IsNullOrEmpty(shown))
                {
                    line.Append("  " + shown);
                }
            }
            text.AppendLine(line.ToString());
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                bool shared = t.children.Count(c => c.name == child.name) > 1;
                Dump(child, path + "/" + (shared ? "#" + i : child.name), text);
            }
        }
    }

    /// <summary>What a component adds to its object's line in Engine.Dump.</summary>
    internal interface IShown
    {
        string Shown();
    }
}
