// Stand-in for the Unity engine's player loop: not the real thing. StandIn is the host's side (not
// Unity's API): it runs frames, presses keys and controls, types text, sets the data folder, loads the
// registered scenes, quits and clears the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static int enableCounter;
        internal static double time;
        internal static double realtime;
        static double fixedTime;
        internal static bool quitRequested;
        static readonly List<(Object target, double at)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<(string name, Action build)> buildScenes = new List<(string, Action)>();
        internal static int activeScene = -1;
        static readonly List<(AsyncOperation operation, int index)> sceneLoads = new List<(AsyncOperation, int)>();
        static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>True once OnApplicationQuit has been sent.</summary>
        public static bool hasQuit { get; private set; }

        /// <summary>What OnGUI drew in the last frame: "Box", "Label", "TextField" with their rect and text.</summary>
        public static readonly List<(string kind, Rect rect, string text)> gui = new List<(string, Rect, string)>();

        /// <summary>What the last DrawGizmosSelected call drew: "Line" (from, to) or "Sphere" (center, radius in to.x).</summary>
        public static readonly List<(string kind, Color color, Vector3 from, Vector3 to)> gizmos = new List<(string, Color, Vector3, Vector3)>();

        public static void SetDataPath(string path) => Application.dataPath = path;
        public static void SetDisplay(params Resolution[] modes)
        {
            Screen.resolutions = modes;
            Screen.desktop = Screen.window = modes.Last();
        }

        /// <summary>Presses a control: an Input System path such as "&lt;Keyboard&gt;/a", or a keyboard key name.</summary>
        public static void Press(string control) => InputSystem.InputSystem.Queue(control, 1f);
        public static void Release(string control) => InputSystem.InputSystem.Queue(control, 0f);
        public static void MoveMouse(Vector2 position) => InputSystem.InputSystem.Queue("<Mouse>/position", position);
        public static void Scroll(float amount) => Input.scrollDelta += amount;
        public static void SetTouches(params Touch[] touches) => Input.touches = touches;
        /// <summary>Plugs a device ("Keyboard", "Mouse", "Gamepad") out or in again.</summary>
        public static void SetDeviceConnected(string device, bool connected) => InputSystem.InputSystem.SetConnected(device, connected);
        /// <summary>Types text into the focused text field: the GUI text field drawn next, else the active InputField.</summary>
        public static void Type(string text) => GUI.typed += text;

        public static void AddScene(string name, Action build) => buildScenes.Add((name, build));
        public static void LoadScene(int buildIndex) => LoadNow(buildIndex);

        public static Audio.AudioMixer CreateAudioMixer(string name, string[] groups, string[] exposedParameters) =>
            new Audio.AudioMixer(name, groups, exposedParameters);

        public static List<(string kind, Color color, Vector3 from, Vector3 to)> DrawGizmosSelected(GameObject selected)
        {
            gizmos.Clear();
            foreach (var component in selected.components.ToArray())
                Send(component, "OnDrawGizmosSelected");
            return gizmos;
        }

        /// <summary>Runs one frame: input, Start, FixedUpdate and triggers, Update, coroutines, LateUpdate, OnGUI, then the end of frame.</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // In this stub smoothDeltaTime is just the scaled frame time; Unity smooths it over
            // recent frames.
            Time.deltaTime = Time.smoothDeltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            realtime += deltaTime;
            CallStarts();
            Input.BeginFrame();
            InputSystem.InputSystem.Update();
            float frameDelta = Time.deltaTime;
            // This stub has no cap on catch-up steps: a 0.1 s frame with a fixedDeltaTime of 0.02
            // runs five FixedUpdate and trigger steps, and a longer frame runs more, whereas Unity
            // limits the catch-up with Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = frameDelta;
            Broadcast("Update");
            foreach (var behaviour in Behaviours<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy && !b.destroyed))
            {
                foreach (var coroutine in behaviour.coroutines.ToArray().Where(c => c.Ready))
                    coroutine.Step();
                behaviour.coroutines.RemoveAll(c => c.done);
            }
            Broadcast("LateUpdate");
            foreach (var behaviour in Behaviours<Behaviour>().Where(b => b.isActiveAndEnabled))
                behaviour.EngineLateUpdate();
            gui.Clear();
            // OnGUI is called once per frame here; Unity calls it once per GUI event, which means
            // at least a layout pass and a repaint pass each frame.
            Broadcast("OnGUI");
            GUI.EndFrame();
            EndOfFrame();
        }

        public static void Quit()
        {
            if (hasQuit)
                return;
            hasQuit = true;
            Broadcast("OnApplicationQuit", false);
        }

        /// <summary>Destroys every object at once and resets time, input, scenes and log handlers.</summary>
        public static void ClearScene()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            objects.Clear();
            pendingDestroys.Clear();
            sceneLoads.Clear();
            buildScenes.Clear();
            activeScene = -1;
            time = realtime = fixedTime = 0;
            Time.timeScale = 1f;
            hasQuit = quitRequested = false;
            GUI.typed = "";
            Input.Reset();
            InputSystem.InputSystem.Reset();
            Application.ClearLogHandlers();
            Physics.Reset();
        }

        internal static IEnumerable<T> Behaviours<T>() where T : Behaviour =>
            objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<T>();

        static void Broadcast(string message, bool startedOnly = true)
        {
            foreach (var behaviour in Behaviours<MonoBehaviour>())
                if (behaviour.isActiveAndEnabled && (behaviour.started || !startedOnly))
                    Send(behaviour, message);
        }

        static void CallStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Behaviours<MonoBehaviour>().Where(b => b.isActiveAndEnabled && !b.started).ToList()).Count > 0)
                foreach (var behaviour in waiting)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
        }

        static MethodInfo FindMessage(System.Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var method))
                return method;
            for (var t = type; t != null && t != typeof(Object) && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsAbstract);
            return messages[(type, name)] = method;
        }

        /// <summary>Calls a script message by name; an exception is logged as Unity logs it and the frame goes on.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            var method = FindMessage(component.GetType(), message);
            if (method == null || method.GetParameters().Length != args.Length)
                return;
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, component);
            }
        }

        internal static void Wake(Component component)
        {
            if (component is not Behaviour behaviour || component.destroyed)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
            {
                behaviour.enableOrder = ++enableCounter;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour behaviour)
        {
            Send(behaviour, "OnDisable");
            (behaviour as MonoBehaviour)?.StopAllCoroutines();
        }

        internal static object Create(System.Type type)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var constructor = type.GetConstructor(flags, System.Type.EmptyTypes);
            if (constructor != null)
                return constructor.Invoke(null);
            // Like Unity, a script that only declares constructors with arguments is still created:
            // the nearest parameterless base constructor runs.
            var created = RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                var baseConstructor = t.GetConstructor(flags, System.Type.EmptyTypes);
                if (baseConstructor != null)
                {
                    baseConstructor.Invoke(created, null);
                    break;
                }
            }
            return created;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject)
                return original.ShallowCopy();
            var sourceObject = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(sourceObject, map, true);
            copy.name = sourceObject.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
                for (var t = component.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object target && map.TryGetValue(target, out var replacement))
                            field.SetValue(component, replacement);
            if (parent != null)
                copy.transform.SetParent(parent, false);
            if (!loading)
                foreach (var component in map.Values.OfType<Component>().Where(c => c.gameObject.activeInHierarchy).ToList())
                    Wake(component);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, bool root)
        {
            var copy = (GameObject)source.ShallowCopy();
            copy.components = new List<Component>();
            copy.keepOnLoad = false;
            objects.Add(copy);
            map[source] = copy;
            foreach (var component in source.components.Where(c => !c.destroyed))
            {
                var componentCopy = (Component)component.ShallowCopy();
                componentCopy.gameObject = copy;
                if (componentCopy is Behaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                if (componentCopy is MonoBehaviour mono)
                    mono.coroutines = new List<Coroutine>();
                if (componentCopy is Transform transform)
                {
                    transform.children = new List<Transform>();
                    copy.transform = transform;
                }
                copy.components.Add(componentCopy);
                map[component] = componentCopy;
            }
            // The copy still points at the original's parent: detaching it keeps the root's world pose
            // and the children's local pose.
            copy.transform.SetParent(null, root);
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map, false).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target != null)
                pendingDestroys.Add((target, time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (var component in go.components.ToArray())
                    DestroyNow(component);
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (target is Behaviour behaviour)
            {
                if (behaviour.isActiveAndEnabled)
                    Deactivate(behaviour);
                if (behaviour.awoken)
                    Send(behaviour, "OnDestroy");
                (behaviour as MonoBehaviour)?.StopAllCoroutines();
            }
            target.destroyed = true;
        }

        static void EndOfFrame()
        {
            var due = pendingDestroys.Where(p => p.at <= time + 1e-6).ToList();
            pendingDestroys.RemoveAll(due.Contains);
            foreach (var (target, _) in due)
                if (target is Component and not Transform || target is GameObject || target is ScriptableObject)
                    DestroyNow(target);
            foreach (var load in sceneLoads.ToList())
            {
                if (load.operation.progress < 0.9f)
                {
                    // Async progress here is a fixed 0.3 per frame up to 0.9. A load requested
                    // during a frame reaches 0.9 at the end of its third frame and activates at
                    // the end of the next; Unity's progress follows the real loading work.
                    load.operation.progress = Math.Min(0.9f, load.operation.progress + 0.3f);
                    continue;
                }
                if (!load.operation.allowSceneActivation)
                    continue;
                sceneLoads.Remove(load);
                LoadNow(load.index);
                load.operation.progress = 1f;
                load.operation.isDone = true;
            }
            if (quitRequested)
                Quit();
        }

        internal static AsyncOperation RequestLoad(int index, bool async)
        {
            var operation = new AsyncOperation();
            // A LoadScene request starts at 0.9 and so swaps the scene at the end of the same
            // frame; Unity completes a LoadScene call in the next frame.
            if (!async)
                operation.progress = 0.9f;
            sceneLoads.Add((operation, index));
            return operation;
        }

        static void LoadNow(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyNow(go);
            activeScene = index;
            int first = objects.Count;
            loading = true;
            try
            {
                buildScenes[index].build();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.Skip(first).ToList())
                foreach (var component in go.components.ToList())
                    if (go.activeInHierarchy)
                        Wake(component);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
