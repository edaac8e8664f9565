// Stand-in for the Unity engine: what the scripts call; box colliders, no rendering, gravity or collisions.
using System.Collections;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute;

public class HeaderAttribute(string header) : Attribute
{
    public string header = header;
}

public enum KeyCode { Escape, LeftShift, Space, A, E, Mouse0, Mouse1 }

public enum CursorLockMode { None, Locked }

public enum ForceMode { Impulse }

public static class Cursor
{
    public static CursorLockMode lockState;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;

    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public record struct Vector3(float x, float y, float z)
{
    internal N.Vector3 n => this;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => a.n + b.n;
    public static Vector3 operator *(Vector3 a, float d) => a.n * d;
    public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(N.Vector3.Dot(N.Vector3.Normalize(from), N.Vector3.Normalize(to)), -1, 1)) / Quaternion.Radian;
    public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector.n - planeNormal.n * N.Vector3.Dot(vector, planeNormal) / planeNormal.n.LengthSquared();

    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float angle = Angle(a, b) * Quaternion.Radian, length = Mathf.Lerp(a.n.Length(), b.n.Length(), t);
        var turned = N.Vector3.Normalize(a) * MathF.Sin((1 - t) * angle) + N.Vector3.Normalize(b) * MathF.Sin(t * angle);
        return angle > 1e-4f ? turned / MathF.Sin(angle) * length : N.Vector3.Lerp(a, b, t);
    }

    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public record struct Quaternion(N.Quaternion q)
{
    internal const float Radian = MathF.PI / 180;

    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Radian, x * Radian, z * Radian));
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
}

public class Object
{
    internal bool destroyed;

    /// <summary>
    /// This only sets a flag, at once, and the object stays in the loaded list and stops running;
    /// Unity instead destroys the object at the end of the frame.
    /// </summary>
    public static void Destroy(Object obj) => obj.destroyed = true;
    public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;
}

public class GameObject : Object
{
    internal static List<GameObject> loaded = new();
    internal List<Component> components = new();
    public int layer;

    public GameObject()
    {
        AddComponent<Transform>();
        loaded.Add(this);
    }

    public Transform transform => GetComponent<Transform>();
    public bool activeSelf = true;
    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component, IEnumerable
{
    List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = new(N.Quaternion.Identity);
    public Transform parent { get; private set; }
    Quaternion turn => parent?.rotation ?? new(N.Quaternion.Identity);
    public Vector3 position => (parent?.position ?? default) + turn * localPosition;

    public Quaternion rotation
    {
        get => new(turn.q * localRotation.q);
        set => localRotation = new(N.Quaternion.Inverse(turn.q) * value.q);
    }

    public Vector3 forward => rotation * N.Vector3.UnitZ;
    public Vector3 right => rotation * N.Vector3.UnitX;
    public Vector3 up => rotation * Vector3.up;
    public int childCount => children.Count;

    /// <summary>
    /// This leaves localPosition unchanged and does not remove the child from an earlier parent's
    /// list, whereas Unity by default keeps the world position and moves the child.
    /// </summary>
    public void SetParent(Transform p)
    {
        parent = p;
        p?.children.Add(this);
    }

    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class Behaviour : Component;

public class MonoBehaviour : Behaviour
{
    bool started;

    // Host: one frame; Unity calls the scripts' private messages by name.
    public static void RunFrame()
    {
        foreach (var message in new[] { "Start", "FixedUpdate", "Update" })
        {
            foreach (var behaviour in GameObject.loaded.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.started != (message == "Start"))
                {
                    behaviour.started = true;
                    behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
                }
            }
        }
        Input.last = new(Input.held);
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;
}

public class Animator : Behaviour
{
    Dictionary<string, bool> bools = new();

    public void SetBool(string name, bool value) => bools[name] = value;

    // Host
    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class Rigidbody : Component
{
    public float drag;
    public Vector3 velocity;

    /// <summary>
    /// This ignores the mode and the mass and adds the force straight to velocity, and nothing here
    /// moves the body by velocity or applies drag or gravity; Unity divides an impulse by mass and
    /// integrates velocity every physics step.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class BoxCollider : Component
{
    public Vector3 size = new(1, 1, 1);
}

public record struct LayerMask(int value)
{
    public static implicit operator int(LayerMask mask) => mask.value;
}

public record struct RaycastHit(Vector3 normal, Transform transform);

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
    {
        hitInfo = default;
        // Only box colliders are tested, whereas Unity's raycast also hits other collider shapes.
        foreach (var box in GameObject.loaded.Where(o => o.activeInHierarchy && (layerMask >> o.layer & 1) == 1).SelectMany(o => o.components.OfType<BoxCollider>()))
        {
            Quaternion back = new(N.Quaternion.Inverse(box.transform.rotation.q));
            N.Vector3 start = back * (origin.n - box.transform.position.n), step = N.Vector3.Normalize(back * direction), half = box.size * 0.5f;
            N.Vector3 a = (-half - start) / step, b = (half - start) / step, near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
            float entry = new[] { near.X, near.Y, near.Z }.Max();
            if (entry >= 0 && entry <= new[] { far.X, far.Y, far.Z }.Min() && entry < maxDistance)
            {
                maxDistance = entry;
                var face = N.Vector3.ConditionalSelect(N.Vector3.Equals(near, new(entry)), -N.Vector3.CopySign(N.Vector3.One, step), default);
                hitInfo = new(box.transform.rotation * face, box.transform);
            }
        }
        return hitInfo.transform != null;
    }
}

public static class Input
{
    // Host: what this frame holds.
    public static HashSet<KeyCode> held = new();
    public static Dictionary<string, float> axes = new();
    internal static HashSet<KeyCode> last = new();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !last.Contains(KeyCode.Mouse0 + button);
}
