// Stand-in for the part of the Unity engine API that the scripts in src/ call (Unity is not rebuilt).
// Engine, at the bottom, is the host-side call outside Unity's API: it loads a scene, plays frames and
// presses keys, while lifecycle methods reach a behaviour by name, as GameObject.SendMessage does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public static T[] FindObjectsOfType<T>() => Engine.Objects().SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which calls Awake and OnEnable at once when a behaviour is added to an
            // active object, this stub calls neither; they come only through Engine.Enable.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Enable(this, value);
        }

        /// <summary>Finds an active object only.</summary>
        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(o => o.name == name);
    }

    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new List<Transform>();
        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
    }

    public class Camera : Component { public float far; }
    public class Skybox : Component { public Material material; }
    public class Material : Object { }
    /// <summary>
    /// SetBool does nothing in this stub, while Unity's sets the animator parameter.
    /// </summary>
    public class Animator : Component { public void SetBool(string name, bool value) { } }
    /// <summary>
    /// Play is empty here, while Unity's plays the source's clip.
    /// </summary>
    public class AudioSource : Component { public void Play() { } }
    public class SerializeField : Attribute { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class RenderSettings { public static Color ambientSkyColor, ambientEquatorColor, ambientGroundColor; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
    public static class Time { public static float timeScale = 1; }
    public enum KeyCode { Escape }
    public static class Input { public static bool GetKeyDown(KeyCode key) => Engine.pressed == key; }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static void LoadLevel(string name)
        {
            Console.WriteLine("LoadLevel " + name);
            Engine.levelLoader?.Invoke(name);
        }
    }

    /// <summary>Int values kept across runs in PlayerPrefs.txt, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept here, in a text file in the working directory. Unity also keeps
        /// floats and strings, in platform storage.
        /// </summary>
        const string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => !File.Exists(path) ? new Dictionary<string, int>() : File.ReadAllLines(path)
            .Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2)
            .ToDictionary(pair => pair[0].Trim(), pair => int.Parse(pair[1]));

        static void Write(Action<Dictionary<string, int>> change)
        {
            var values = Read();
            change(values);
            File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Write(values => values[key] = value);
        public static void DeleteKey(string key) => Write(values => values.Remove(key));
    }

    /// <summary>The host's side: the loaded scene, game time, frames, coroutines and key presses.</summary>
    public static class Engine
    {
        public const double frame = 0.1;
        public static List<GameObject> roots = new List<GameObject>();
        public static Action<string> levelLoader;
        internal static KeyCode? pressed;
        static double time;
        static List<(IEnumerator routine, double due)> coroutines = new List<(IEnumerator, double)>();

        public static IEnumerable<GameObject> Objects() => roots.SelectMany(Active);

        static IEnumerable<GameObject> Active(GameObject o) =>
            !o.activeSelf ? Enumerable.Empty<GameObject>() : o.transform.children.SelectMany(c => Active(c.gameObject)).Prepend(o);

        public static IEnumerable<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        /// <summary>Calls a method by name, public or not, as GameObject.SendMessage does.</summary>
        public static object Send(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(behaviour, null);

        /// <summary>Ends the current scene (OnDisable) and starts the given one: Awake, OnEnable, then Start.</summary>
        public static void Load(params GameObject[] scene)
        {
            foreach (var root in roots.Where(r => r.activeSelf)) Enable(root, false);
            roots = scene.ToList();
            coroutines.Clear();
            foreach (var root in roots.Where(r => r.activeSelf)) Enable(root, true);
            RunStarts();
        }

        internal static void Enable(GameObject o, bool on)
        {
            foreach (var behaviour in o.components.OfType<MonoBehaviour>())
            {
                if (on && !behaviour.awoken) { behaviour.awoken = true; Send(behaviour, "Awake"); }
                Send(behaviour, on ? "OnEnable" : "OnDisable");
            }
            foreach (var child in o.transform.children.Where(c => c.gameObject.activeSelf).ToList()) Enable(child.gameObject, on);
        }

        static void RunStarts()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started).ToList()) { behaviour.started = true; Send(behaviour, "Start"); }
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>Plays frames for the given game time: Start where due, Update, then the coroutines that are due.</summary>
        public static void Play(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frame); i++)
            {
                time += frame;
                RunStarts();
                foreach (var behaviour in Behaviours().ToList()) Send(behaviour, "Update");
                foreach (var due in coroutines.Where(c => c.due <= time + 1e-4).ToList()) { coroutines.Remove(due); Resume(due.routine); }
            }
        }

        /// <summary>One frame with the key pressed.</summary>
        public static void Press(KeyCode key)
        {
            pressed = key;
            Play(frame);
            pressed = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Button : Component { public bool interactable = true; }
    public class Image : Component { }
}

namespace UnityEngine.EventSystems { }
namespace UnityEngine.Advertisements { }
namespace DG.Tweening { }
