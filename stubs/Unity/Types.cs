/*
 * Stand-in for Unity's value types, input, saved preferences, resources, sound, animation, 2D
 * triggers and scene loading (UnityEngine, UnityEngine.SceneManagement): only the members the
 * game's scripts call, working on the simulated clock of Engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine fills the state that several of these classes read: Input reads the touches Frame
    /// dequeues, PlayerPrefs is reloaded by Engine.Reset, Physics2D.Step runs once a frame against
    /// Engine's contact set, and Engine.Frame advances the AsyncOperation that SceneManager stores
    /// as the pending load.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y; }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp01(float f) { return Math.Max(0f, Math.Min(1f, f)); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        /// <summary>The upper bound is excluded; a fixed seed a run, so runs repeat exactly.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : Engine.random.Next(min, max);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed height that scripts may overwrite, whereas Unity's Screen.height is a read-only
        /// property giving the real screen's height.
        /// </summary>
        public static int height = 1920;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>Touches come from the host (Engine.Swipe); there is no mouse.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled;
        public static bool simulateMouseWithTouches;

        public static int touchCount { get { return Engine.touches.Length; } }
        public static Touch GetTouch(int index) { return Engine.touches[index]; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        /// <summary>
        /// Always false, even with simulateMouseWithTouches set, whereas Unity then reports touches
        /// as mouse input.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    /// <summary>
    /// Kept in a text file, a key and its value a line, that outlives the run: the path comes from
    /// the environment variable PLAYERPREFS_PATH, else PlayerPrefs.txt in the working directory.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string path
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt"; }
        }

        internal static void Load()
        {
            values = File.Exists(path)
                ? File.ReadAllLines(path).Where(l => l.Contains('\t')).ToDictionary(l => l.Split('\t')[0], l => l.Split('\t')[1])
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key) { return values.ContainsKey(key) ? values[key] : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }

        /// <summary>
        /// Preferences reach the file only through this call; Unity also writes them out when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public override string ToString()
        {
            return text;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public struct CombineInstance
    {
    }

    /// <summary>Loads Resources/&lt;path&gt; beside the build: .txt, .png, .wav, or a prefab the host registered.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Always asks for a TextAsset, whereas Unity's untyped Load returns an asset of any
            // type at that path.
            return Load<TextAsset>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(GameObject))
            {
                return Engine.GetPrefab(path) as T;
            }
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") } as T;
            }
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                return new Sprite { name = name } as T;
            }
            if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
            {
                return new AudioClip { name = name } as T;
            }
            return null;
        }
    }

    /// <summary>Reports each sound it plays by clip name; placeholder clips have no length.</summary>
    public class AudioSource : Behaviour, IShown
    {
        public AudioClip clip;
        [NonSerialized] private bool playing;

        /// <summary>
        /// Stays true until Stop, whereas Unity's isPlaying turns false once the clip ends.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // Unity's Play does nothing with no clip set; here the source still counts as playing.
            playing = true;
            Engine.Report("music: " + clip);
        }

        public void Stop()
        {
            if (playing)
            {
                Engine.Report("music stopped: " + clip);
            }
            playing = false;
        }

        public void PlayOneShot(AudioClip sound)
        {
            Engine.Report("sound: " + sound);
        }

        public string Shown()
        {
            return playing ? "playing " + clip : null;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    /// <summary>
    /// A trigger area: the object's RectTransform size times its scale, around its position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 sa = transform.lossyScale, sb = other.transform.lossyScale;
            Vector2 za = ((RectTransform)transform).sizeDelta, zb = ((RectTransform)other.transform).sizeDelta;
            return Math.Abs(a.x - b.x) * 2 < Math.Abs(za.x * sa.x) + Math.Abs(zb.x * sb.x)
                && Math.Abs(a.y - b.y) * 2 < Math.Abs(za.y * sa.y) + Math.Abs(zb.y * sb.y);
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>As the project's layer collision matrix: two layers whose objects never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        /// <summary>Calls OnTriggerEnter2D on both objects for a new overlap, OnTriggerExit2D for an ended one.</summary>
        internal static void Step(HashSet<(Collider2D, Collider2D)> contacts)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject root in Engine.roots)
            {
                colliders.AddRange(root.GetComponentsInChildren<Collider2D>().Where(c => c.enabled));
            }
            HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two enabled colliders on layers not ignored can trigger each other here,
                    // whereas Unity needs a Rigidbody2D on at least one of them.
                    if (!ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && a.Overlaps(b))
                    {
                        current.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !current.Contains(p)).ToArray())
            {
                contacts.Remove((a, b));
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in current.Where(p => !contacts.Contains(p)).ToArray())
            {
                contacts.Add((a, b));
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
        }

        private static void Send(Collider2D to, string message, Collider2D other)
        {
            if (!to.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in to.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Engine.Call(behaviour, message, other);
                }
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
        internal string scene;

        /// <summary>Progress climbs to 0.9 over frames; then, once allowed, the scene switches.</summary>
        internal void Advance()
        {
            // Each frame adds at most 0.05, so reaching 0.9 from zero takes at least 18 frames,
            // whatever the scene's size.
            progress = Math.Min(0.9f, progress + 0.05f);
            if (progress >= 0.9f && allowSceneActivation)
            {
                Engine.pendingLoad = null;
                Engine.LoadScene(scene);
                progress = 1;
                isDone = true;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Replaces any load still pending, whereas Unity keeps each asynchronous load running.
            Engine.pendingLoad = new AsyncOperation { scene = sceneName };
            return Engine.pendingLoad;
        }
    }
}
