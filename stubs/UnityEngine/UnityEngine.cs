// Stands in for the Unity engine (UnityEngine): a plain replacement with only the members that the
// scripts and the start call, and a small player loop. Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponent<T>() ?? Player.objects.Where(o => o.transform.parent == transform)
                .Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = new Vector3(eulerAngles.x + eulers.x, eulerAngles.y + eulers.y, eulerAngles.z + eulers.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartRoutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Player.routines.RemoveAll(r => r.body == routine);
        }
    }

    /// <summary>
    /// The player loop of this stand-in, not a Unity type: loading a scene drops the last one's
    /// objects but those kept, builds the new one and calls Awake; each frame calls Start once,
    /// Update, then resumes the coroutines whose wait is over.
    /// </summary>
    public static class Player
    {
        public const float frameTime = 0.02f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        public static bool quit;
        static string next;
        static int frame;
        static float time;

        public static bool busy => next != null || routines.Count > 0;

        internal static void Load(string name)
        {
            if (scenes.ContainsKey(name))
            {
                next = name;
            }
            else
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded: it is not in this project");
            }
        }

        public static void Frame()
        {
            frame++;
            time += frameTime;
            if (next != null)
            {
                objects.RemoveAll(o => !o.kept);
                routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
                int first = objects.Count;
                scenes[next]();
                next = null;
                // Awake is called here only on enabled behaviours of active objects, unlike Unity,
                // which also calls Awake on a disabled script of an active object.
                Behaviours(objects.Skip(first)).ForEach(b => Call(b, "Awake"));
            }
            var live = Behaviours(objects);
            live.Where(b => !b.started).ToList().ForEach(b =>
            {
                b.started = true;
                Call(b, "Start");
            });
            live.ForEach(b => Call(b, "Update"));
            foreach (var r in routines.ToList())
            {
                if (routines.Contains(r) && r.frame < frame && time >= r.wake)
                {
                    Step(r);
                }
            }
        }

        public static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException ? e.InnerException : e;
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more = false;
            r.frame = frame;
            Safely(() => more = r.body.MoveNext());
            if (!more)
            {
                routines.Remove(r);
            }
            else
            {
                r.wake = time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            }
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from)
        {
            return from.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled).ToList();
        }

        static void Call(MonoBehaviour b, string method)
        {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                Safely(() => m.Invoke(b, null));
            }
        }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public int frame;
        public float wake;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Reads jar:file://PACKAGE!/ENTRY, an entry of the app package, as WWW does on Android; it is
    /// done by the next frame.
    /// </summary>
    public class WWW
    {
        public byte[] bytes;

        /// <summary>
        /// The entry is read completely inside the constructor, unlike Unity's WWW, which downloads
        /// asynchronously and is waited on with yield.
        /// </summary>
        public WWW(string url)
        {
            string[] parts = url.Substring("jar:file://".Length).Split("!/");
            using (var package = ZipFile.OpenRead(parts[0]))
            using (var entry = package.GetEntry(parts[1]).Open())
            using (var data = new MemoryStream())
            {
                entry.CopyTo(data);
                bytes = data.ToArray();
            }
        }
    }

    public static class Application
    {
        public static string persistentDataPath;
        public static string temporaryCachePath;
        public static string dataPath;

        public static void LoadLevel(string name)
        {
            Player.Load(name);
        }

        public static void Quit()
        {
            Player.quit = true;
        }

        /// <summary>
        /// This only prints the URL, unlike Unity, which opens it in a browser or app.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("open " + url);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the persistent data folder, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != file)
                {
                    file = path;
                    prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key)
        {
            return Prefs.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // The whole file is rewritten at every set, unlike Unity, which writes PlayerPrefs to
            // disk on quit or on PlayerPrefs.Save.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>The key the start holds down for one frame.</summary>
        public static KeyCode? held;

        public static bool GetKeyDown(KeyCode key)
        {
            // This is true on every frame while held is set, unlike Unity, where GetKeyDown is
            // true only in the frame the key goes down.
            return held == key;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02, unlike Unity, which gives the measured duration of the last
        /// frame.
        /// </summary>
        public static float deltaTime => Player.frameTime;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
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

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (enabled)
            {
                Debug.Log("play " + clip.name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
