// Stand-in for the Unity engine, which is not rebuilt here: plain math, GameObjects and their
// components, the player loop that the host drives, axis-aligned box physics, input, UI, audio,
// timelines and scene loading, with only the members that the game, the other stand-ins and the
// host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float this[int index] {
        get { return index == 0 ? x : index == 1 ? y : z; }
        set { if(index == 0) x = value; else if(index == 1) y = value; else z = value; }
    }

    public float magnitude => (float)Math.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Magnitude(Vector3 vector) => vector.magnitude;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
    public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));
    public static float Angle(Vector3 from, Vector3 to) => (float)(Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * 180 / Math.PI);

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
        var n = axis.normalized;
        float s = (float)Math.Sin(angle * Math.PI / 360);
        return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(angle * Math.PI / 360));
    }

    // Yaw about the world up, then pitch, so the result's up leans toward Vector3.up.
    public static Quaternion LookRotation(Vector3 forward) {
        var f = forward.normalized;
        return AngleAxis((float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), Vector3.up) * AngleAxis((float)(-Math.Asin(f.y) * 180 / Math.PI), Vector3.right);
    }

    public static Quaternion Inverse(Quaternion rotation) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion rotation, Vector3 point) {
        var u = new Vector3(rotation.x, rotation.y, rotation.z);
        var t = 2 * Vector3.Cross(u, point);
        return point + rotation.w * t + Vector3.Cross(u, t);
    }

    // Degrees in 0..360, for a rotation about z, then x, then y.
    public Vector3 eulerAngles {
        get {
            double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
            double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
            double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }
    }

    static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
}

public static class Mathf {
    public const float Epsilon = float.Epsilon;

    public static float Abs(float f) => Math.Abs(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    public static float Log10(float f) => (float)Math.Log10(f);

    // A critically damped spring toward target, solved exactly over Time.deltaTime; it gets no
    // further than maxSpeed * smoothTime from current and does not pass target.
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed) {
        float omega = 2f / Math.Max(0.0001f, smoothTime);
        float change = Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime);
        float temp = (currentVelocity + omega * change) * Time.deltaTime;
        float decay = (float)Math.Exp(-omega * Time.deltaTime);
        currentVelocity = (currentVelocity - omega * temp) * decay;
        float output = current - change + (change + temp) * decay;
        if(target > current == output > target) {
            currentVelocity = 0;
            return target;
        }
        return output;
    }
}

public struct Color {
    public float r, g, b, a;

    public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    public static Color green => new Color { g = 1, a = 1 };
}

public class Object {
    /// <summary>
    /// A component's name is its own field here, null unless set, whereas Unity's Component.name is
    /// its GameObject's name.
    /// </summary>
    public string name;

    public static T FindObjectOfType<T>() where T : Object => PlayerLoop.Live<T>().FirstOrDefault();
}

public class GameObject : Object {
    public int layer;
    public string tag = "Untagged";
    public Transform transform { get; }
    internal readonly List<Component> components = new List<Component>();
    bool active = true;

    public GameObject(string name = "New Game Object") {
        this.name = name;
        transform = AddComponent<Transform>();
        PlayerLoop.objects.Add(this);
    }

    public bool activeSelf => active;

    public T AddComponent<T>() where T : Component, new() {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.active && o.name == name);

    public void SetActive(bool value) {
        if(active != value) {
            active = value;
            foreach(var component in components.Where(c => !(c is Behaviour b) || b.enabled).ToList()) {
                PlayerLoop.Send(component, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal bool awoken, started;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component {
    bool isEnabled = true;

    public bool enabled {
        get { return isEnabled; }
        set {
            if(isEnabled != value) {
                isEnabled = value;
                if(gameObject.activeSelf) {
                    PlayerLoop.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }
}

public class MonoBehaviour : Behaviour {
    // Runs the routine up to its first yield now, then one step a frame after Update.
    public void StartCoroutine(IEnumerator routine) {
        // What the routine yields is not looked at, so every step, even one after a
        // WaitForSeconds, follows one frame later; Unity waits as the yielded value says.
        if(routine.MoveNext()) {
            PlayerLoop.coroutines.Add((this, routine));
        }
    }
}

public class Transform : Component {
    /// <summary>
    /// Assigning parent leaves localPosition as it is, so the child's world position moves with the
    /// new parent, whereas Unity's parent setter keeps the world position.
    /// </summary>
    Vector3 localPosition;
    Quaternion localRotation = Quaternion.identity;

    // The child keeps its place relative to its parent.
    public Transform parent { get; set; }

    public Vector3 position {
        get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
        set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
    }

    public Quaternion rotation {
        get { return parent == null ? localRotation : parent.rotation * localRotation; }
        set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    /// <summary>
    /// There is no scale here, so points are only rotated and moved, where Unity's TransformPoint
    /// also scales them.
    /// </summary>
    public Vector3 TransformPoint(Vector3 position) => this.position + rotation * position;
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute {
    public RequireComponent(Type requiredComponent) { }
}

/// <summary>
/// The host's side of the stand-in: Unity's player loop, one call a frame, and the objects of
/// the loaded scene.
/// </summary>
public static class PlayerLoop {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    static float fixedTimeLeft;

    public static void Frame(float deltaTime = 1f / 60) {
        Time.frameCount++;
        Time.unscaledDeltaTime = deltaTime;
        Time.unscaledTime += deltaTime;
        float scaledDeltaTime = deltaTime * Time.timeScale;
        Time.time += scaledDeltaTime;

        foreach(var component in objects.SelectMany(o => o.components).Where(c => !c.awoken).ToList()) {
            component.awoken = true;
            // Awake comes at the next Frame, even for components of inactive objects, and no
            // OnEnable follows it. Unity calls Awake and OnEnable inside AddComponent on an active
            // object, and not at all on an inactive one.
            Send(component, "Awake");
        }
        foreach(var component in Live<Component>().Where(c => !c.started).ToList()) {
            component.started = true;
            Send(component, "Start");
        }

        Time.deltaTime = Time.fixedDeltaTime;
        for(fixedTimeLeft += scaledDeltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime) {
            SendAll("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
        }

        Time.deltaTime = scaledDeltaTime;
        SendAll("Update");

        foreach(var coroutine in coroutines.ToList()) {
            if(!coroutine.owner.gameObject.activeSelf || !coroutine.routine.MoveNext()) {
                coroutines.Remove(coroutine);
            }
        }

        if(SceneManagement.SceneManager.loading >= 0) {
            int buildIndex = SceneManagement.SceneManager.loading;
            SceneManagement.SceneManager.loading = -1;
            Clear();
            SceneManagement.SceneManager.scenesInBuild[buildIndex]();
        }
    }

    /// <summary>
    /// Destroys every object of the scene, as loading another scene does.
    /// </summary>
    public static void Clear() {
        SceneManagement.SceneManager.loading = -1;
        fixedTimeLeft = 0;
        objects.Clear();
        coroutines.Clear();
        Physics.contacts.Clear();
        Time.levelLoadTime = Time.time;
    }

    // Components of active objects, less disabled behaviours.
    internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().Where(c => !(c is Behaviour b) || b.enabled);

    static void SendAll(string message) {
        foreach(var component in Live<Component>().Where(c => c.started).ToList()) {
            Send(component, message);
        }
    }

    // Calls the component's own method of that name, public or private, as Unity's messages do.
    internal static void Send(Component component, string message, params object[] args) {
        var key = (component.GetType(), message);
        if(!messages.TryGetValue(key, out var method)) {
            messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        method?.Invoke(component, method.GetParameters().Length == 0 ? null : args);
    }

    internal static void Send(GameObject gameObject, string message, object arg) {
        foreach(var component in gameObject.components.ToList()) {
            Send(component, message, arg);
        }
    }
}

public static class Time {
    public static float timeScale = 1f;
    public static float fixedDeltaTime = 0.02f;
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float unscaledTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float fixedUnscaledDeltaTime => fixedDeltaTime;
    public static float timeSinceLevelLoad => time - levelLoadTime;
    public static int frameCount { get; internal set; }
    internal static float levelLoadTime;
}

public enum KeyCode { W, Escape, Equals, Minus, Alpha0, Alpha9 }

public static class Input {
    static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

    /// <summary>
    /// The host presses a key between frames; GetKeyDown answers true in the next frame only.
    /// </summary>
    public static void Press(KeyCode key) {
        pressed[key] = Time.frameCount + 1;
    }

    public static bool GetKeyDown(KeyCode key) => pressed.TryGetValue(key, out int frame) && frame == Time.frameCount;
}

public enum CursorLockMode { None, Locked }

public static class Cursor {
    public static CursorLockMode lockState { get; set; }
}

public static class Application {
    public static bool isEditor { get; set; }
    public static event Action quitting;

    public static void Quit() {
        // This only raises quitting and the program goes on, whereas a built Unity player exits.
        quitting?.Invoke();
    }
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

// There is no Scene view here, so gizmos draw nothing.
public static class Gizmos {
    public static Color color { get; set; }

    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawIcon(Vector3 center, string name) { }
}

public class AnimationCurve {
    float timeStart, valueStart, timeEnd, valueEnd;

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
        new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };

    public float Evaluate(float time) => Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
}

public static class PlayerPrefs {
    /// <summary>
    /// Kept in memory only, so values are lost when the process ends, unlike Unity, which saves
    /// them to disk.
    /// </summary>
    static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

    public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out var value) ? value : defaultValue;

    public static void SetFloat(string key, float value) {
        floats[key] = value;
    }

    public static void DeleteAll() {
        floats.Clear();
    }
}

public class AudioSource : Behaviour {
    public float pitch = 1f;
    public bool isPlaying { get; private set; }

    public void Play() {
        // isPlaying stays true until Stop because there is no clip to reach its end, whereas
        // Unity's turns false when the clip finishes.
        isPlaying = true;
    }

    public void Stop() {
        isPlaying = false;
    }
}

public struct LayerMask {
    static string[] layers;
    int mask;

    public static implicit operator int(LayerMask mask) => mask.mask;
    public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };

    // The layers as ProjectSettings/TagManager.asset lists them, user layer 8 being the first of
    // the project's own.
    public static int NameToLayer(string layerName) {
        if(layers == null) {
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
            layers = lines.SkipWhile(l => l != "  layers:").Skip(1).TakeWhile(l => l.StartsWith("  -")).Select(l => l.Substring(3).Trim()).ToArray();
        }
        return Array.IndexOf(layers, layerName);
    }
}

public enum ForceMode { Force, Impulse }

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeAll = 126 }

public class Rigidbody : Component {
    public float mass = 1f;
    public float drag;
    public bool useGravity = true;
    public Vector3 velocity;
    public RigidbodyConstraints constraints;
    Vector3 force, impulse;

    public Vector3 position {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion rotation {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
        if(mode == ForceMode.Impulse) {
            impulse += force;
        } else {
            this.force += force;
        }
    }

    // Spin is not simulated: no script reads it back.
    public void AddTorque(Vector3 torque) { }

    public void MoveRotation(Quaternion rotation) {
        this.rotation = rotation;
    }

    internal void Step(float dt) {
        velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt + impulse / mass;
        velocity /= 1 + drag * dt;
        force = impulse = Vector3.zero;
        // Any one position flag stops all movement, where Unity freezes only the axes it names.
        if((constraints & RigidbodyConstraints.FreezePosition) != 0) {
            velocity = Vector3.zero;
        }
        position += velocity * dt;
    }
}

/// <summary>
/// An axis-aligned box around the object's position plus center; the object's rotation is not
/// applied.
/// </summary>
public class Collider : Component {
    public bool isTrigger;
    public Vector3 center;

    internal virtual Vector3 extents => Vector3.zero;
    internal Vector3 min => transform.position + center - extents;
    internal Vector3 max => transform.position + center + extents;
    internal Rigidbody body => GetComponent<Rigidbody>();
}

public class BoxCollider : Collider {
    public Vector3 size = Vector3.one;

    internal override Vector3 extents => size / 2;
}

public class CapsuleCollider : Collider {
    public float radius = .5f;
    public float height = 2f;

    internal override Vector3 extents => new Vector3(radius, Math.Max(height / 2, radius), radius);
}

public struct RaycastHit {
    public Vector3 point;
    public Vector3 normal;
    public float distance;
    public Collider collider;
}

public class Collision {
    public Collider collider;
    public Rigidbody rigidbody;
}

public static class Physics {
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -5) =>
        Cast(origin, Vector3.zero, direction, out hitInfo, maxDistance, layerMask);

    // The capsule is swept as the box around it.
    public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
        var half = (point1 - point2) / 2;
        half = new Vector3(Math.Abs(half.x) + radius, Math.Abs(half.y) + radius, Math.Abs(half.z) + radius);
        return Cast((point1 + point2) / 2, half, direction, out hitInfo, maxDistance, layerMask);
    }

    // The nearest collider that a box of half size `half` meets when moved along direction,
    // skipping the colliders it starts inside and layers not in the mask.
    static bool Cast(Vector3 origin, Vector3 half, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
        hitInfo = new RaycastHit { distance = maxDistance };
        var dir = direction.normalized;
        foreach(var collider in PlayerLoop.Live<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
            Vector3 min = collider.min - half, max = collider.max + half;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            for(int a = 0; a < 3; a++) {
                if(dir[a] == 0) {
                    exit = origin[a] < min[a] || origin[a] > max[a] ? -1 : exit;
                    continue;
                }
                float near = ((dir[a] > 0 ? min[a] : max[a]) - origin[a]) / dir[a];
                float far = ((dir[a] > 0 ? max[a] : min[a]) - origin[a]) / dir[a];
                if(near > enter) {
                    enter = near;
                    axis = a;
                }
                exit = Math.Min(exit, far);
            }
            if(enter < 0 || enter > exit || enter > hitInfo.distance) {
                continue;
            }
            var point = origin + dir * enter;
            var normal = Vector3.zero;
            for(int a = 0; a < 3; a++) {
                point[a] = Mathf.Clamp(point[a], collider.min[a], collider.max[a]);
            }
            normal[axis] = -Mathf.Sign(dir[axis]);
            hitInfo = new RaycastHit { point = point, normal = normal, distance = enter, collider = collider };
        }
        return hitInfo.collider != null;
    }

    // Moves the bodies, pushes them out of colliders that have no Rigidbody, then tells both
    // sides of every pair that has newly come to touch.
    internal static void Simulate(float dt) {
        var colliders = PlayerLoop.Live<Collider>().ToList();
        foreach(var rb in PlayerLoop.Live<Rigidbody>().ToList()) {
            rb.Step(dt);
            if((rb.constraints & RigidbodyConstraints.FreezePosition) != 0) {
                continue;
            }
            foreach(var own in colliders.Where(c => c.gameObject == rb.gameObject && !c.isTrigger)) {
                // Bodies are only pushed out of colliders without a Rigidbody, so two bodies pass
                // through each other, where Unity keeps them apart.
                foreach(var wall in colliders.Where(c => c.body == null && !c.isTrigger)) {
                    PushOut(rb, own, wall);
                }
            }
        }

        var touching = new HashSet<(Collider, Collider)>();
        for(int i = 0; i < colliders.Count; i++) {
            for(int j = i + 1; j < colliders.Count; j++) {
                Collider a = colliders[i], b = colliders[j];
                if(a.gameObject == b.gameObject || a.body == null && b.body == null || !Touching(a, b)) {
                    continue;
                }
                touching.Add((a, b));
                if(contacts.Contains((a, b))) {
                    continue;
                }
                // Only enter messages are sent: a pair that separates just drops out of contacts,
                // with none of the Exit or Stay messages that Unity sends.
                if(a.isTrigger || b.isTrigger) {
                    PlayerLoop.Send(a.gameObject, "OnTriggerEnter", b);
                    PlayerLoop.Send(b.gameObject, "OnTriggerEnter", a);
                } else {
                    PlayerLoop.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b, rigidbody = b.body });
                    PlayerLoop.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a, rigidbody = a.body });
                }
            }
        }
        contacts = touching;
    }

    static bool Touching(Collider a, Collider b) {
        for(int i = 0; i < 3; i++) {
            if(a.min[i] > b.max[i] + 1e-3f || b.min[i] > a.max[i] + 1e-3f) {
                return false;
            }
        }
        return true;
    }

    // Along the axis of least overlap, cancelling the velocity into the wall.
    static void PushOut(Rigidbody rb, Collider own, Collider wall) {
        int axis = 0;
        float depth = float.MaxValue;
        for(int i = 0; i < 3; i++) {
            float up = wall.max[i] - own.min[i], down = wall.min[i] - own.max[i];
            if(up <= 0 || down >= 0) {
                return;
            }
            if(up < Math.Abs(depth)) {
                depth = up;
                axis = i;
            }
            if(-down < Math.Abs(depth)) {
                depth = down;
                axis = i;
            }
        }
        var push = Vector3.zero;
        push[axis] = depth;
        rb.position += push;
        if(rb.velocity[axis] * depth < 0) {
            rb.velocity[axis] = 0;
        }
    }
}
}

namespace UnityEngine.Events {
public delegate void UnityAction();

public class UnityEvent {
    UnityAction calls;

    public void AddListener(UnityAction call) {
        calls += call;
    }

    public void Invoke() {
        calls?.Invoke();
    }
}
}

namespace UnityEngine.UI {
public class Text : Component {
    public string text;
    public Color color;
}

public class Button : Component {
    public Events.UnityEvent onClick = new Events.UnityEvent();
}

public class Slider : Component {
    /// <summary>
    /// Setting value raises no event, whereas Unity's Slider invokes onValueChanged.
    /// </summary>
    public float value;
}
}

namespace UnityEngine.Audio {
public class AudioMixer : Object {
    readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

    public bool SetFloat(string name, float value) {
        // Any name is accepted and true is returned, whereas Unity returns false for a name the
        // mixer does not expose.
        parameters[name] = value;
        return true;
    }

    public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
}
}

namespace UnityEngine.Playables {
/// <summary>
/// A timeline of `duration` seconds of game time; stopped is raised on Stop or when it has
/// played through.
/// </summary>
public class PlayableDirector : Behaviour {
    /// <summary>
    /// A plain field set by the scene, whereas Unity's duration is read-only and comes from the
    /// playable asset.
    /// </summary>
    public double duration;
    public event Action<PlayableDirector> stopped;
    double startTime = -1;

    public void Play() {
        startTime = Time.time;
    }

    public void Stop() {
        if(startTime >= 0) {
            startTime = -1;
            stopped?.Invoke(this);
        }
    }

    void Update() {
        if(startTime >= 0 && Time.time - startTime >= duration) {
            Stop();
        }
    }
}
}

namespace UnityEngine.SceneManagement {
public static class SceneManager {
    /// <summary>
    /// The build settings' scene list: the host's builder for each build index.
    /// </summary>
    public static Action[] scenesInBuild = new Action[0];
    internal static int loading = -1;

    // As in Unity, the scene is loaded at the end of the frame.
    public static void LoadScene(int sceneBuildIndex) {
        loading = sceneBuildIndex;
    }
}
}
