// Stand-in for the Unity engine core (UnityEngine): not the real thing. Objects, components, the
// lifecycle messages, coroutines, time, screen, application and logging, small but real; the StandIn
// class in StandIn.cs is the host's side that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        int instanceId = ++nextInstanceId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => StandIn.ScheduleDestroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            StandIn.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)StandIn.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)StandIn.Clone(original, parent);
            var t = (clone as GameObject)?.transform ?? (clone as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool selfActive = true;
        internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            StandIn.objects.Add(this);
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public Transform transform { get; internal set; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            var component = (Component)StandIn.Create(type);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                if (transform != null)
                {
                    newTransform.CopyFrom(transform);
                    components.Remove(transform);
                }
                transform = newTransform;
                components.Insert(0, newTransform);
                return component;
            }
            components.Add(component);
            // While StandIn.loading is set, a component added here is not woken; Unity runs Awake
            // inside AddComponent on an active object.
            if (activeInHierarchy && !StandIn.loading)
                StandIn.Wake(component);
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        /// <summary>
        /// Wakes and enables what becomes active, disables what becomes inactive, as Unity orders it.
        /// </summary>
        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            var affected = transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy != value).ToList();
            selfActive = value;
            // While loading, only the flag changes here and no OnEnable or OnDisable is sent;
            // Unity sends them at once.
            if (StandIn.loading)
                return;
            foreach (var go in affected.Where(g => g.activeInHierarchy == value))
                foreach (var component in go.components.ToArray())
                {
                    if (value)
                        StandIn.Wake(component);
                    else if (component is Behaviour behaviour && behaviour.enabled)
                        StandIn.Deactivate(behaviour);
                }
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            StandIn.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
            parentTransform = other.parentTransform;
            children = other.children;
            parentTransform?.children.Remove(other);
            parentTransform?.children.Add(this);
            foreach (var child in children)
                child.parentTransform = this;
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 lossyScale => parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        public Vector3 position
        {
            get => parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue);
            set => localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal int enableOrder;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (value)
                    enableOrder = ++StandIn.enableCounter;
                if (!awoken || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    StandIn.Send(this, "OnEnable");
                else
                    StandIn.Send(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledValue && awoken && !destroyed && gameObject.activeInHierarchy;

        /// <summary>
        /// Engine work of a stand-in component that runs after every script's LateUpdate.
        /// </summary>
        internal virtual void EngineLateUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.ForEach(c => c.done = true);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)StandIn.Create(typeof(T));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// A running routine: nested enumerators run inside it, WaitForSeconds waits on scaled time.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        double resumeAt;
        object waitingOn;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready =>
            !done && steppedFrame != Time.frameCount && StandIn.time >= resumeAt &&
            (waitingOn is not Coroutine c || c.done) && (waitingOn is not AsyncOperation op || op.isDone);

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitingOn = null;
            try
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case IEnumerator nested:
                            stack.Push(nested);
                            continue;
                        case WaitForSeconds wait:
                            resumeAt = StandIn.time + wait.seconds;
                            break;
                        default:
                            waitingOn = top.Current;
                            break;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, owner);
            }
            done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteAlways : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public sealed class SpaceAttribute : Attribute { }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Send(message, LogType.Log);
        public static void LogWarning(object message) => Send(message, LogType.Warning);
        public static void LogError(object message) => Send(message, LogType.Error);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (exception is TargetInvocationException { InnerException: not null } wrapped)
                exception = wrapped.InnerException;
            Application.Raise($"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "", LogType.Exception);
        }

        static void Send(object message, LogType type) => Application.Raise(message?.ToString() ?? "Null", "", type);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string dataPath { get; internal set; } = ".";
        /// <summary>
        /// Fixed at "1.0" here unless the host sets it; Unity reads it from the player settings.
        /// </summary>
        public static string version { get; internal set; } = "1.0";
        /// <summary>
        /// A fixed string here; Unity returns the engine's version number.
        /// </summary>
        public static string unityVersion => "stand-in";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only raises a flag for the host here; a built Unity player shuts down, and the editor
        /// ignores the call.
        /// </summary>
        public static void Quit() => StandIn.quitRequested = true;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived == null)
                return;
            foreach (LogCallback handler in logMessageReceived.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception)
                {
                    // Unity drops exceptions thrown by log handlers.
                }
            }
        }

        internal static void ClearLogHandlers() => logMessageReceived = null;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static Resolution[] resolutions { get; internal set; } = Array.Empty<Resolution>();
        internal static Resolution desktop, window;
        /// <summary>As in Unity: the set mode in full screen, the desktop's mode in a window.</summary>
        public static Resolution currentResolution => fullScreen ? window : desktop;
        public static bool fullScreen { get; set; } = true;
        public static int width => window.width;
        public static int height => window.height;

        /// <summary>
        /// The new mode applies at once here; in Unity the switch happens when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            window = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>
    /// Writes and reads public fields and [SerializeField] fields, as Unity does; properties are left out.
    /// </summary>
    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions writeOptions = new System.Text.Json.JsonSerializerOptions
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver()
        };

        public static string ToJson(object obj) => ToNode(obj, obj.GetType())?.ToJsonString(writeOptions) ?? "";

        public static T FromJson<T>(string json)
        {
            try
            {
                return (T)FromNode(System.Text.Json.Nodes.JsonNode.Parse(json), typeof(T));
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));

        static System.Text.Json.Nodes.JsonNode ToNode(object value, Type type)
        {
            if (value == null)
                return null;
            if (type.IsEnum)
                return Convert.ToInt32(value);
            if (type.IsPrimitive || value is string)
                return System.Text.Json.Nodes.JsonValue.Create(value);
            if (value is IList list)
                return new System.Text.Json.Nodes.JsonArray(list.Cast<object>().Select(item => ToNode(item, item?.GetType())).ToArray());
            var node = new System.Text.Json.Nodes.JsonObject();
            foreach (var field in Fields(type))
                node[field.Name] = ToNode(field.GetValue(value), field.FieldType);
            return node;
        }

        static object FromNode(System.Text.Json.Nodes.JsonNode node, Type type)
        {
            if (node == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.ToObject(type, node.GetValue<int>());
            if (type == typeof(string))
                return node.GetValue<string>();
            if (type.IsPrimitive)
                return Convert.ChangeType(node.GetValue<System.Text.Json.JsonElement>().GetDouble(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node.AsArray().Select(n => FromNode(n, itemType)).ToArray();
                var array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            var result = StandIn.Create(type);
            foreach (var field in Fields(type))
                if (node.AsObject().TryGetPropertyValue(field.Name, out var child))
                    field.SetValue(result, FromNode(child, field.FieldType));
            return result;
        }
    }
}
