// Stand-in for the Unity engine: objects, components and scripts, and the frame loop that host/ runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    // Clones the object and its children; references to parts of the original point at their clones.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<object, object>();
        var clone = Copy(original, map);
        clone.name += "(Clone)";
        foreach (var c in map.Values.OfType<Component>())
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.GetValue(c) is object v && map.TryGetValue(v, out var to))
                    f.SetValue(c, to);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }

    static GameObject Copy(GameObject o, Dictionary<object, object> map)
    {
        var g = new GameObject(o.name);
        map[o] = g;
        map[o.transform] = g.transform;
        foreach (var c in o.components.Skip(1))
        {
            // Copies every field, private ones too, whereas Unity copies only serialized fields.
            var n = (Component)c.MemberwiseClone();
            n.gameObject = g;
            g.components.Add(n);
            map[c] = n;
        }
        foreach (var t in o.transform.children)
            Copy(t.gameObject, map).transform.parent = g.transform;
        return g;
    }

    /// <summary>
    /// Removes the object at once and ignores anything but a game object, whereas Unity destroys at
    /// the end of the frame and can also remove a single component.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject g && GameObject.scene.Remove(g))
            foreach (var t in g.transform.children)
                Destroy(t.gameObject);
    }
}

public class GameObject : Object
{
    public static List<GameObject> scene = new List<GameObject>();
    public List<Component> components = new List<Component>();
    public bool activeSelf = true;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        scene.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    /// <summary>
    /// Not combined with the parent's position, so a child stays put when its parent moves, unlike
    /// in Unity.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    internal List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        // Keeps the transform in an earlier parent's children and throws on null, whereas Unity
        // moves it and unparents it on null.
        set { parentTransform = value; value.children.Add(this); }
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void Rotate(Vector3 eulers, Space relativeTo) => rotation = rotation * Quaternion.Euler(eulers);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public static void print(object message) => Console.WriteLine(message);
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

    // Calls a message (a method of the script found by name), as the engine does.
    internal void Call(string method, object[] args = null, Type only = null)
    {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m != null && (only == null || m.IsDefined(only)))
            Engine.Guard(() =>
            {
                if (m.Invoke(this, args) is IEnumerator e)
                    StartCoroutine(e);
            });
    }
}

public static class Engine
{
    static List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
    public static string screen { get; private set; }

    public static void Reset()
    {
        GameObject.scene.Clear();
        routines.Clear();
        Input.axes.Clear();
        Time.time = 0;
        screen = null;
    }

    internal static List<MonoBehaviour> Scripts(bool started) => GameObject.scene.Where(g => g.activeSelf)
        .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(s => s.started == started).ToList();

    public static void Frame()
    {
        Time.time += 0.02f;
        foreach (var s in Scripts(false))
        {
            s.started = true;
            s.Call("Start");
        }
        Scripts(true).ForEach(s => s.Call("FixedUpdate"));
        foreach (var body in GameObject.scene.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null))
            body.transform.position += body.velocity * 0.02f;
        Scripts(true).ForEach(s => s.Call("Update"));
        foreach (var r in routines.Where(r => Time.time >= r.until).ToList())
        {
            routines.Remove(r);
            if (GameObject.scene.Contains(r.owner.gameObject))
                Step(r.owner, r.routine);
        }
        GUILayout.Begin();
        Scripts(true).ForEach(s => s.Call("OnGUI"));
        var text = GUILayout.End();
        if (text != screen)
            Console.WriteLine("---- screen ----\n" + (screen = text));
        Input.keyUp = null;
    }

    internal static void Step(MonoBehaviour owner, IEnumerator routine) => Guard(() =>
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    });

    // An exception in a script is printed and the frame goes on, as in the engine's console.
    internal static void Guard(Action action)
    {
        try { action(); }
        catch (Exception e) { Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e); }
    }
}

public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

public static class Time { public static float time; }

public enum KeyCode { Escape }

public static class Input
{
    public static Dictionary<string, float> axes = new Dictionary<string, float>();
    public static KeyCode? keyUp;
    /// <summary>
    /// Gives the set value unsmoothed and 0 for an unknown axis, whereas Unity smooths keyboard
    /// axes and throws for an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyUp(KeyCode key) => keyUp == key;
}

public static class Resources
{
    public static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

    public static Object Load(string path) => prefabs.GetValueOrDefault(path)
        ?? (File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav")) ? new AudioClip { name = path } : null);
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    // Stands in for the sound device: prints what plays where.
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound " + clip?.name + " at " + position);
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}

public enum ForceMode { VelocityChange }
public enum Space { Self }

public class Rigidbody : Component
{
    /// <summary>
    /// There is no gravity, unlike Unity's default Rigidbody.
    /// </summary>
    public Vector3 velocity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Light : Component { public Color color; }
