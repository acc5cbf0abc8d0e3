// Stand-in for the Unity engine, not the engine: only the members the game's scripts call, plus
// what the start needs to build and play a scene. Nothing is drawn, no physics, no sound; what a
// player would see or hear that no object shows is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine;

/// <summary>The engine's part: the scene, its frames, Invokes, coroutines and messages.</summary>
public static class Engine
{
    public static readonly List<GameObject> roots = new();
    public static readonly Dictionary<string, Action> scenes = new();
    public static readonly List<string> log = new();
    public static string scene;
    internal static string pendingScene;
    internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();

    public static void Log(string line)
    {
        log.Add(line);
        Console.WriteLine(line);
    }

    /// <summary>Every object active in the hierarchy, parents first.</summary>
    public static List<GameObject> All() => roots.ToList().SelectMany(g => g.Active()).ToList();

    /// <summary>Calls a method by name, private ones too; false when the behaviour has none.</summary>
    public static bool Call(MonoBehaviour target, string method, params object[] args)
    {
        var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info?.Invoke(target, args);
        return info != null;
    }

    public static void Focus(bool focus)
    {
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Call(b, "OnApplicationFocus", focus);
    }

    /// <summary>The old scene goes, the builder registered under the name makes the new one.</summary>
    public static void Load(string name)
    {
        foreach (var g in roots.ToList()) Object.Destroy(g);
        scene = name;
        Log("scene " + name + " loaded");
        scenes[name]();
        foreach (var g in roots.ToList()) g.Enable();
    }

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds * 30 - 0.001); i > 0; i--) Frame(1 / 30f);
    }

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.clock += Time.deltaTime;
        Time.realClock += seconds;
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
        {
            b.started = true;
            Call(b, "Start");
        }
        foreach (var b in behaviours)
            if (b.started && b.isActiveAndEnabled) Call(b, "Update");
        for (var next = Due(); next.target != null; next = Due())
        {
            invokes.Remove(next);
            Call(next.target, next.method);
        }
        foreach (var c in coroutines.ToList())
            if (coroutines.Contains(c) && !(c.routine.Current is CustomYieldInstruction { keepWaiting: true }) && !c.routine.MoveNext())
                coroutines.Remove(c);
        Input.buttonDown = Input.buttonUp = false;
        if (pendingScene != null)
        {
            var name = pendingScene;
            pendingScene = null;
            Load(name);
        }
    }

    static (MonoBehaviour target, string method, double due) Due() =>
        invokes.Where(i => i.due <= Time.clock + 1e-6).OrderBy(i => i.due).FirstOrDefault();

    /// <summary>A fresh process: no scene, no prefs, no input, time at 1.</summary>
    public static void Reset()
    {
        foreach (var g in roots.ToList()) Object.Destroy(g);
        scene = pendingScene = null;
        PlayerPrefs.ints.Clear();
        CrossPlatformInputManager.axes.Clear();
        Input.buttonDown = Input.buttonHeld = Input.buttonUp = false;
        Time.timeScale = 1;
        log.Clear();
    }
}

public class Object
{
    public string name;

    public static void Destroy(Object obj) => (obj as GameObject)?.Destroy();

    /// <summary>T components on active objects only.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.All().SelectMany(g => g.components.OfType<T>()).ToArray();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public override string ToString() => name;
}

public class GameObject : Object
{
    public bool activeSelf = true;
    public string tag;
    public readonly GameObject parent;
    public readonly List<GameObject> children = new();
    public readonly List<Component> components = new();
    bool destroyed;

    public GameObject(string name, GameObject parent = null)
    {
        this.name = name;
        this.parent = parent;
        (parent?.children ?? Engine.roots).Add(this);
        AddComponent<Transform>();
    }

    public Transform transform => GetComponent<Transform>();
    public bool activeInHierarchy => activeSelf && !destroyed && (parent?.activeInHierarchy ?? true);
    bool alive => !destroyed && (parent?.alive ?? true);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>Becoming active in the hierarchy runs OnEnable here and on active children.</summary>
    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (!was && activeInHierarchy) Enable();
    }

    internal void Enable()
    {
        foreach (var b in Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            if (b.enabled) Engine.Call(b, "OnEnable");
    }

    internal IEnumerable<GameObject> Active() =>
        activeSelf ? children.ToList().SelectMany(c => c.Active()).Prepend(this) : Enumerable.Empty<GameObject>();

    internal void Destroy()
    {
        destroyed = true;
        (parent?.children ?? Engine.roots).Remove(this);
        Engine.invokes.RemoveAll(i => !i.target.gameObject.alive);
        Engine.coroutines.RemoveAll(c => !c.owner.gameObject.alive);
    }

    /// <summary>Calls the method on every behaviour of this object that has it.</summary>
    public void SendMessage(string methodName, params object[] args)
    {
        bool received = false;
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) received |= Engine.Call(b, methodName, args);
        if (!received) throw new MissingMethodException(name + " has no " + methodName);
    }

    /// <summary>The first active object of that name.</summary>
    public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    /// <summary>Calls the method after that many seconds of scaled time.</summary>
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.clock + time));

    /// <summary>Runs to the first yield now, then on at the end of each frame.</summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
    }

    public static void print(object message) => Engine.Log(message.ToString());
}

public class Transform : Component
{
    public Vector3 position, eulerAngles;

    /// <summary>Moves along the object's own axes, turned by its heading.</summary>
    public void Translate(Vector3 translation)
    {
        double yaw = eulerAngles.y * Math.PI / 180, sin = Math.Sin(yaw), cos = Math.Cos(yaw);
        position += new Vector3((float)(translation.x * cos + translation.z * sin), translation.y,
            (float)(translation.z * cos - translation.x * sin));
    }

    public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);

    public Transform GetChild(int index) => gameObject.children[index].transform;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public static class Time
{
    static float scale = 1;
    /// <summary>Scaled and real seconds since the start, kept in doubles so that frames add up.</summary>
    internal static double clock, realClock;
    public static float deltaTime;

    public static float timeScale
    {
        get => scale;
        set
        {
            if (value != scale) Engine.Log("time scale " + value);
            scale = value;
        }
    }
}

/// <summary>The finger, set by the start for a frame.</summary>
public static class Input
{
    public static Vector3 mousePosition;
    public static bool buttonDown, buttonHeld, buttonUp;
    public static bool GetMouseButtonDown(int button) => buttonDown;
    public static bool GetMouseButton(int button) => buttonHeld;
    public static bool GetMouseButtonUp(int button) => buttonUp;
}

/// <summary>Kept in memory for the process.</summary>
public static class PlayerPrefs
{
    internal static readonly Dictionary<string, int> ints = new();
    public static int GetInt(string key) => ints.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public class AudioClip : Object { }

public class Sprite : Object { }

public class AudioSource : Behaviour
{
    public float volume = 1;
    public bool mute;

    public void PlayOneShot(AudioClip clip) =>
        Engine.Log($"sound {clip} at volume {volume}" + (mute ? ", muted" : ""));
}

public class Animator : Behaviour
{
    public readonly Dictionary<string, float> floats = new();
    public readonly List<string> triggers = new();
    public void SetFloat(string name, float value) => floats[name] = value;
    public void SetTrigger(string name) => triggers.Add(name);
}

public class Camera : Behaviour { }

public class Collider : Component { }

public enum ForceMode { Acceleration }

public class Rigidbody : Component
{
    /// <summary>All the force it was given.</summary>
    public Vector3 force;
    public void AddForce(Vector3 force, ForceMode mode) => this.force += force;
}

public static class Application
{
    public static string identifier;
    public static bool isEditor => false;
    public static string persistentDataPath => AppContext.BaseDirectory;
    public static void OpenURL(string url) => Engine.Log("open " + url);
}

public static class ScreenCapture
{
    public static void CaptureScreenshot(string filename, int superSize) =>
        Engine.Log($"screenshot {filename} at {superSize}x");
}

public class WaitForEndOfFrame { }

public abstract class CustomYieldInstruction
{
    public abstract bool keepWaiting { get; }
}

/// <summary>Waits in real time, so it runs on while timeScale is 0.</summary>
public class WaitForSecondsRealtime : CustomYieldInstruction
{
    readonly double until;
    public WaitForSecondsRealtime(float time) => until = Time.realClock + time;
    public override bool keepWaiting => Time.realClock + 1e-6 < until;
}

public class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    public override bool keepWaiting => !predicate();
}

/// <summary>The phone's Java bridge: prints each call; what it returns is named after what was asked.</summary>
public class AndroidJavaObject
{
    readonly string className;

    public AndroidJavaObject(string className, params object[] args) => this.className = className;

    public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
    public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
    public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);

    /// <summary>startActivity is where the phone opens its share sheet, which takes the focus.</summary>
    public void Call(string methodName, params object[] args)
    {
        Answer<object>(methodName, args);
        if (methodName == "startActivity") Engine.Focus(false);
    }

    T Answer<T>(string member, object[] args)
    {
        Engine.Log(($"android: {className}.{member}" + (args == null ? "" : $"({string.Join(", ", args)})")).Replace("\n", "\\n"));
        return (T)(typeof(T) == typeof(string) ? member : (object)new AndroidJavaObject(member));
    }

    public override string ToString() => className;
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}
