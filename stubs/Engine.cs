// Stand-in for the Unity engine's core (namespace UnityEngine), not the engine itself: objects and
// components with the engine's messages, coroutines, frames of game time, plain physics on the
// board's plane, input and the application. Written from the game's own calls; the start
// (start/Runner.cs) builds the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public class Object {
    public string name;
    internal bool destroyed, kept;

    public static void DontDestroyOnLoad(Object target) { ((target as Component)?.gameObject ?? (GameObject)target).kept = true; }

    /// <summary>Active objects' components of type T.</summary>
    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    // A destroyed object compares equal to null, as in the engine.
    public static bool operator ==(Object a, Object b) {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
}

public class GameObject : Object {
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name) {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        components.Add(component);
        if (!Engine.building && activeInHierarchy) Engine.Wake(component);
        return component;
    }

    /// <summary>Sends OnEnable (after a first Awake) or OnDisable to each object whose state in the hierarchy changes.</summary>
    public void SetActive(bool value) {
        if (activeSelf == value) return;
        List<GameObject> below = all.Where(g => g.IsUnder(this)).ToList();
        List<bool> before = below.Select(g => g.activeInHierarchy).ToList();
        activeSelf = value;
        if (Engine.building) return;
        for (int i = 0; i < below.Count; i++) {
            if (below[i].activeInHierarchy == before[i]) continue;
            foreach (Component c in below[i].components.ToList()) {
                if (value) Engine.Wake(c);
                else Engine.Send(c, "OnDisable");
            }
        }
    }

    private bool IsUnder(GameObject parent) {
        for (Transform t = transform; t != null; t = t.parent) {
            if (t.gameObject == parent) return true;
        }
        return false;
    }
}

public class Component : Object {
    internal bool awoken, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component {
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent;

    public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
    public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
}

public class MonoBehaviour : Component {
    /// <summary>Runs the routine at once up to its first yield, then once a frame while its object is active.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
        Coroutine coroutine = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopCoroutine(Coroutine coroutine) { coroutine.done = true; }

    public void StopAllCoroutines() { Engine.coroutines.ForEach(c => c.done |= c.owner == this); }
}

public class Coroutine {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal bool done;
    private object wait;
    private double until;

    internal void Step() {
        if (done || wait is Coroutine inner && !inner.done || Engine.now < until - 1e-6) return;
        if (!routine.MoveNext()) { done = true; return; }
        wait = routine.Current;
        until = wait is WaitForSeconds w ? Engine.now + w.seconds : 0;
    }
}

public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

/// <summary>Not an engine class: what the start needs to load scenes, run frames and press keys.</summary>
public static class Engine {
    internal static bool building;
    internal static List<Coroutine> coroutines = new List<Coroutine>();
    private static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
    private static int? pendingScene;
    public static double now { get; private set; }
    public static int scene { get; private set; }
    public static bool quit;
    public static Action<int> buildScene;
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

    /// <summary>Destroys every object, kept ones too, and sets the clock back to 0.</summary>
    public static void Reset() {
        GameObject.all.ToList().ForEach(Destroy);
        coroutines.Clear();
        now = 0;
        Time.captureFramerate = 0;
        quit = false;
    }

    private static void Destroy(GameObject g) {
        g.destroyed = true;
        g.components.ForEach(c => c.destroyed = true);
        GameObject.all.Remove(g);
    }

    internal static void RequestScene(int index) { pendingScene = index; }

    /// <summary>Destroys the scene's objects but the kept ones, builds scene n, then wakes and starts its active objects.</summary>
    public static void Load(int index) {
        pendingScene = null;
        GameObject.all.Where(g => !g.kept).ToList().ForEach(Destroy);
        scene = index;
        building = true;
        buildScene(index);
        building = false;
        foreach (GameObject g in GameObject.all.Where(g => g.activeInHierarchy).ToList()) {
            foreach (Component c in g.components.Where(c => !c.awoken).ToList()) Wake(c);
        }
        RunStarts(Object.FindObjectsOfType<MonoBehaviour>());
    }

    public static void LoadPending() {
        if (pendingScene is int index) Load(index);
    }

    /// <summary>One frame: physics, Start, Update, coroutines, then a requested scene. A key is down in its first frame only.</summary>
    public static void Step() {
        float dt = Time.deltaTime = Time.captureFramerate > 0 ? 1.0f / Time.captureFramerate : 0.02f;
        now += dt;
        Physics(dt);
        MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
        RunStarts(live);
        foreach (MonoBehaviour m in live.Where(m => !m.destroyed && m.gameObject.activeInHierarchy)) Send(m, "Update");
        foreach (Coroutine c in coroutines.ToList()) {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
            c.Step();
        }
        coroutines.RemoveAll(c => c.done);
        keysDown.Clear();
        LoadPending();
    }

    /// <summary>Start, once, for each object that has not had it. A loaded scene has its Starts at once.</summary>
    private static void RunStarts(MonoBehaviour[] live) {
        foreach (MonoBehaviour m in live.Where(m => !m.started)) {
            m.started = true;
            Send(m, "Start");
        }
    }

    /// <summary>
    /// Moves each body by its velocity and slows it by its drag. Touching spheres of two bodies
    /// trade their speed along the line between their centres; every new contact gets
    /// OnCollisionEnter on both sides.
    /// </summary>
    private static void Physics(float dt) {
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
            body.transform.position += body.velocity * dt;
            body.velocity *= Math.Max(0, 1 - body.drag * dt);
        }
        SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
        HashSet<(SphereCollider, SphereCollider)> touchingNow = new HashSet<(SphereCollider, SphereCollider)>();
        for (int i = 0; i < colliders.Length; i++) {
            for (int j = i + 1; j < colliders.Length; j++) {
                SphereCollider a = colliders[i], b = colliders[j];
                Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                Vector3 d = b.transform.position - a.transform.position;
                d.y = 0;
                if (bodyA == null && bodyB == null || d.magnitude >= a.radius + b.radius) continue;
                touchingNow.Add((a, b));
                if (touching.Contains((a, b))) continue;
                if (bodyA != null && bodyB != null) {
                    Vector3 n = d.normalized;
                    float closing = Vector3.Dot(bodyA.velocity - bodyB.velocity, n);
                    if (closing > 0) {
                        bodyA.velocity -= n * closing;
                        bodyB.velocity += n * closing;
                    }
                }
                ContactPoint[] contacts = { new ContactPoint { point = a.transform.position + d * (a.radius / (a.radius + b.radius)) } };
                a.gameObject.components.ToList().ForEach(c => Send(c, "OnCollisionEnter", new Collision { collider = b, contacts = contacts }));
                b.gameObject.components.ToList().ForEach(c => Send(c, "OnCollisionEnter", new Collision { collider = a, contacts = contacts }));
            }
        }
        touching = touchingNow;
    }

    internal static void Wake(Component c) {
        if (!c.awoken) {
            c.awoken = true;
            Send(c, "Awake");
        }
        Send(c, "OnEnable");
    }

    /// <summary>Calls the message method of that name, public or private, as the engine does.</summary>
    internal static void Send(Component c, string message, params object[] args) {
        if (c is MonoBehaviour) {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

public class Rigidbody : Component {
    public Vector3 velocity;
    public float mass = 1, drag;

    /// <summary>Changes the velocity by force / mass over one frame.</summary>
    public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }
}

public class Collider : Component { }
public class SphereCollider : Collider { public float radius = 0.5f; }
public struct ContactPoint { public Vector3 point; }

public class Collision {
    public Collider collider;
    public ContactPoint[] contacts;
    public GameObject gameObject => collider.gameObject;
}

public class Material : Object { }
public class MeshRenderer : Component { public Material material; }

public class LineRenderer : Component {
    private Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    public Vector3 GetPosition(int index) => positions[index];
}

public class AudioClip : Object { }

public class AudioSource : Component {
    public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
}

public static class Time {
    public static float time => (float)Engine.now;
    public static float deltaTime { get; internal set; } = 0.02f;
    public static int captureFramerate;
}

public enum KeyCode { Escape }

public static class Input {
    public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
}

public static class Debug {
    public static void Log(object message) { Console.WriteLine(message); }
}

public static class Application {
    /// <summary>The folder that STONES_DATA_DIR names, else the working folder.</summary>
    public static string persistentDataPath => Environment.GetEnvironmentVariable("STONES_DATA_DIR") ?? Directory.GetCurrentDirectory();

    /// <summary>Sends OnApplicationQuit to the live objects and ends the start's command loop.</summary>
    public static void Quit() {
        foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Send(m, "OnApplicationQuit");
        Engine.quit = true;
    }
}

public static class JsonUtility {
    private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    public static string ToJson(object value) => JsonSerializer.Serialize(value, value.GetType(), options);
    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
}
