// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not
// the engine: only what the game's scripts and the example's host part call, with a simulated
// frame loop (Engine) in place of the engine's player. Output goes to the console via Debug.Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Removes the object and its children at once, where Unity defers destruction to the end
        /// of the frame. Passing a component does nothing here, while Unity destroys just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>()
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>()
        {
            // Results follow creation order; Unity gives no order guarantee. The tests index cells
            // by level on the strength of this.
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// False while this object or any of its parents is inactive.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag: no OnEnable or OnDisable is sent. A newly active behaviour waits
            // for the next frame for its Awake, where Unity runs it at once.
            activeSelf = value;
        }

        /// <summary>
        /// Finds an active object by name, as the engine does.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        /// <summary>
        /// Calls the named method, public or not, on each behaviour of this object that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        internal void Remove()
        {
            destroyed = true;
            all.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<string> called = new List<string>();

        /// <summary>
        /// Runs the routine at once up to its first yield; the frame loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
            return new Coroutine();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, () => Call(methodName, null));
        }

        internal void Call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Coroutine
    {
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
    /// The engine's player loop: frames of 1/60 s of simulated time, with no real waiting. Each
    /// frame wakes, then starts, the behaviours that are active and not yet woken or started, in
    /// creation order, then resumes the coroutines and Invokes whose time has come, then applies a
    /// scene load.
    /// </summary>
    public static class Engine
    {
        static long frame;
        static List<(double due, MonoBehaviour owner, Action action)> pending = new List<(double, MonoBehaviour, Action)>();

        static double time
        {
            get { return frame / 60.0; }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frame++;
            foreach (string message in new[] { "Awake", "Start" })
            {
                foreach (GameObject g in GameObject.all.ToList())
                {
                    foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        // Awake is sent at the start of the next frame, unlike Unity, which calls
                        // it as soon as the component exists on an active object.
                        if (!behaviour.called.Contains(message) && !g.destroyed && g.activeInHierarchy)
                        {
                            behaviour.called.Add(message);
                            behaviour.Call(message, null);
                        }
                    }
                }
            }

            var due = pending.FindAll(p => p.due <= time + 1e-6);
            pending.RemoveAll(p => p.due <= time + 1e-6);
            foreach (var p in due)
            {
                if (!p.owner.gameObject.destroyed)
                {
                    p.action();
                }
            }

            SceneManagement.SceneManager.Apply();
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action action)
        {
            pending.Add((time + delay, owner, action));
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float delay = routine.Current is WaitForSeconds wait ? wait.seconds : 0f;
                Schedule(owner, delay, () => Step(owner, routine));
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Adds positions only. Unity also applies the parents' rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            // A null parent throws here, while Unity accepts it and moves the object to the root.
            newParent.children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url)
        {
            Debug.Log("Open " + url);
        }
    }

    /// <summary>
    /// Saved values, kept in memory here.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // Can never return max, unlike Unity's float Range, which includes it.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Debug.Log("Sound " + clip.name);
            }
        }

        public void Play()
        {
            PlayOneShot(clip);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Debug.Log("Particles at " + transform.position);
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
    }

    public class Collision2D
    {
        public GameObject gameObject;

        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> calls = new List<Action>();

            public void AddListener(Action call)
            {
                calls.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in calls.ToList())
                {
                    call();
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads a scene at the end of the frame: every object not kept by DontDestroyOnLoad is
    /// destroyed, then the builder the host registered under that name makes the new scene.
    /// </summary>
    public static class SceneManager
    {
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string next;

        public static void Register(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        public static void LoadScene(string sceneName)
        {
            next = sceneName;
        }

        internal static void Apply()
        {
            if (next == null)
            {
                return;
            }

            string sceneName = next;
            next = null;
            foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                g.Remove();
            }

            // A name with no registered builder throws here; Unity logs an error instead of
            // loading.
            builders[sceneName]();
        }
    }
}
