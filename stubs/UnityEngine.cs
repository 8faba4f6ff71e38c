// A plain stand-in for the Unity engine, which can't run here: only the members that the game's
// scripts, the example host and the tests call. No renderer, audio or physics engine: what a player
// would see or hear from them is printed. Engine.Frame is the stand-in's own frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;

    /// <summary>
    /// Unity's Instantiate also copies the object's children. This stub copies only the object's
    /// own components, by a memberwise copy, and leaves out children and parent.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)");
        copy.SetActive(original.activeSelf);
        foreach (var component in original.components.Where(c => !(c is Transform)))
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.transform.position = position;
        return copy;
    }

    /// <summary>
    /// Unity's Destroy waits until the end of the current frame. This stub removes the object at
    /// once, as DestroyImmediate does.
    /// </summary>
    public static void Destroy(Object obj) => DestroyImmediate(obj);

    public static void DestroyImmediate(Object obj)
    {
        if (!obj) return;
        obj.destroyed = true;
        if (obj is Component component)
        {
            component.gameObject.components.Remove(component);
            return;
        }
        var gameObject = (GameObject)obj;
        foreach (var child in gameObject.transform.children.ToList())
            DestroyImmediate(child.gameObject);
        gameObject.transform.parent = null;
        gameObject.components.ForEach(c => c.destroyed = true);
        Engine.objects.Remove(gameObject);
    }

    public static T FindObjectOfType<T>() where T : Component => Engine.Active<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Unity's SetActive also sends OnEnable or OnDisable to the object's scripts. This stub only
    /// sets the flag.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
    {
        if (!includeInactive && !gameObject.activeInHierarchy) return null;
        return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>(includeInactive)).FirstOrDefault(c => c != null);
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    Vector3 localPosition;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    /// <summary>
    /// Unity's Transform also applies the parents' rotation and scale. Here a world position is
    /// only the sum of the offsets up the parent chain.
    /// </summary>
    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    // Like the engine, a new parent keeps the world position.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void Translate(Vector3 translation) => position += translation;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    // Closes the gap exponentially, smoothTime being the time constant; 0 arrives at once.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        float share = smoothTime > 0 ? 1 - (float)Math.Exp(-Time.deltaTime / smoothTime) : 1;
        var step = (target - current) * share;
        // Unity's SmoothDamp reads currentVelocity to carry motion across calls. This stub only
        // writes it, so each step depends on the gap alone.
        currentVelocity = step * (1 / Time.deltaTime);
        return current + step;
    }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public static class Mathf
{
    public static float Floor(float f) => (float)Math.Floor(f);
}

public static class Random
{
    static readonly System.Random source = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * source.Next(0x1000001) / 0x1000000;
}

public class Collider2D : Component { }

// Centred on its object's position.
public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public Vector2 point;
}

public static class Physics2D
{
    // The nearest active box that the ray meets within distance, else a hit with no collider.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
    {
        var hit = new RaycastHit2D();
        foreach (var box in Engine.Active<BoxCollider2D>())
        {
            Vector2 centre = box.transform.position;
            float enter = 0, leave = distance;
            if (Slab(origin.x, direction.x, centre.x, box.size.x / 2, ref enter, ref leave)
                && Slab(origin.y, direction.y, centre.y, box.size.y / 2, ref enter, ref leave))
            {
                distance = enter;
                hit.collider = box;
                hit.point = new Vector2(origin.x + direction.x * enter, origin.y + direction.y * enter);
            }
        }
        return hit;
    }

    static bool Slab(float origin, float direction, float centre, float half, ref float enter, ref float leave)
    {
        if (direction == 0) return Math.Abs(origin - centre) <= half;
        float a = (centre - half - origin) / direction, b = (centre + half - origin) / direction;
        enter = Math.Max(enter, Math.Min(a, b));
        leave = Math.Min(leave, Math.Max(a, b));
        return enter <= leave;
    }
}

// Orthographic, looking down the z axis.
public class Camera : Component
{
    public float orthographicSize = 5f, aspect = 16f / 9f;

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        var d = position - transform.position;
        return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position
        + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
}

public class AudioSource : Component
{
    float level = 1f;
    public bool isPlaying { get; private set; }

    public float volume
    {
        get => level;
        set { level = value; Console.WriteLine("volume of " + name + ": " + value); }
    }

    public void Play() { isPlaying = true; Console.WriteLine("sound: " + name); }
    public void Stop() { isPlaying = false; Console.WriteLine("sound stopped: " + name); }
}

public class Sprite : Object { }

// Kept in a plain key=value file in the working directory, read at first use, written on each set.
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";
    static Dictionary<string, int> values;

    static Dictionary<string, int> Values => values ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;
    public static void SetInt(string key, int value) { Values[key] = value; Save(); }
    public static void DeleteAll() { Values.Clear(); Save(); }
    static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() { Console.WriteLine("application quit"); quitting?.Invoke(); }
    public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
}

public enum KeyCode { Mouse1 }

public static class Input
{
    // Pressed for this frame: the host adds them, Engine.Frame clears them.
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class ScreenCapture
{
    // No renderer: an empty placeholder file stands at the path.
    public static void CaptureScreenshot(string filename, int superSize)
    {
        File.WriteAllBytes(filename, new byte[0]);
        Console.WriteLine("screenshot: " + filename);
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float time, deltaTime;
}

public class WaitForSeconds
{
    public readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class WaitForEndOfFrame { }

public class HideInInspector : Attribute { }

public class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height) { }
}

/// <summary>The stand-in's own: the scene's objects and the frame loop.</summary>
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<Routine> routines = new List<Routine>();

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float at;
        public bool endOfFrame;
    }

    // Start once on each newly active behaviour (an IEnumerator Start runs as a coroutine), then
    // the coroutines whose wait is over, Update, the coroutines waiting for the end of the frame.
    public static void Frame(float deltaTime)
    {
        // Unity calls Awake and OnEnable before Start. This loop calls only Start and Update.
        Time.deltaTime = deltaTime;
        var waiting = routines.ToList();
        foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started))
        {
            behaviour.started = true;
            if (Call(behaviour, "Start") is IEnumerator steps)
                Resume(new Routine { owner = behaviour, steps = steps });
        }
        waiting.Where(r => !r.endOfFrame && Time.time >= r.at).ToList().ForEach(Resume);
        foreach (var behaviour in Active<MonoBehaviour>().Where(b => b.started))
            Call(behaviour, "Update");
        routines.Where(r => r.endOfFrame).ToList().ForEach(Resume);
        Input.keysDown.Clear();
        Time.time += deltaTime;
    }

    // Unloads the scene.
    public static void Clear()
    {
        objects.ToList().ForEach(Object.DestroyImmediate);
        routines.Clear();
    }

    // The components on active objects, each checked as it is reached.
    internal static IEnumerable<T> Active<T>() where T : Component =>
        objects.ToList().SelectMany(o => o.GetComponents<T>()).Where(c => c && c.gameObject.activeInHierarchy);

    static object Call(MonoBehaviour behaviour, string message) =>
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

    static void Resume(Routine routine)
    {
        routines.Remove(routine);
        if (!routine.owner || !routine.steps.MoveNext()) return;
        routines.Add(routine);
        routine.endOfFrame = routine.steps.Current is WaitForEndOfFrame;
        routine.at = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
    }
}
