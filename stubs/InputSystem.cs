// Stand-in for Unity's Input System package (UnityEngine.InputSystem): not the real thing. Actions read
// from an .inputactions JSON file, their started/performed/canceled phases driven by the host's control
// presses, PlayerInput with its action map, control scheme and device events, binding overrides in the
// Input System's JSON form, and interactive rebinding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        static readonly List<(string path, Vector2 value)> queue = new List<(string, Vector2)>();
        internal static readonly Dictionary<string, Vector2> values = new Dictionary<string, Vector2>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        internal static readonly List<PlayerInput> players = new List<PlayerInput>();
        static readonly HashSet<string> disconnected = new HashSet<string>();

        /// <summary>"a" or "&lt;Keyboard&gt;/a" to ("&lt;Keyboard&gt;/a", "keyboard", "a").</summary>
        internal static (string path, string device, string control) Split(string path)
        {
            if (!path.StartsWith("<"))
                path = "<Keyboard>/" + path;
            int close = path.IndexOf('>');
            return (path, path.Substring(1, close - 1).ToLowerInvariant(), path.Substring(close + 2).ToLowerInvariant());
        }

        internal static bool Matches(string pattern, string path)
        {
            var control = Split(path);
            if (!pattern.Contains('/'))
                return pattern.Trim('<', '>').Equals(control.device, StringComparison.OrdinalIgnoreCase);
            var wanted = Split(pattern);
            return wanted.device == control.device && wanted.control == control.control;
        }

        /// <summary>Actions and maps are found by name, in any case, or by id.</summary>
        internal static bool Named(string name, Guid id, string nameOrId) =>
            name.Equals(nameOrId, StringComparison.OrdinalIgnoreCase) || id.ToString() == nameOrId.Trim('{', '}');

        internal static Vector2 Read(string path)
        {
            var (_, device, control) = Split(path);
            return values.TryGetValue(device + "/" + control, out var value) ? value : Vector2.zero;
        }

        internal static void Queue(string path, Vector2 value)
        {
            var (full, device, control) = Split(path);
            if (disconnected.Contains(device))
                return;
            Input.SetControl(device, control, value);
            queue.Add((full, value));
        }

        internal static void Queue(string path, float value) => Queue(path, new Vector2(value, 0));

        internal static void Update()
        {
            var events = queue.ToList();
            queue.Clear();
            foreach (var (path, value) in events)
            {
                var (_, device, control) = Split(path);
                var affected = enabledActions.Where(a => a.Binds(path)).ToList();
                foreach (var rebind in rebinds.ToList())
                    rebind.OnControl(path, value);
                values[device + "/" + control] = value;
                if (value.magnitude >= 0.5f)
                    foreach (var player in players.ToList())
                        player.UsedDevice(device);
                foreach (var action in affected.Where(a => a.enabled))
                    action.Evaluate();
            }
            foreach (var rebind in rebinds.ToList())
                rebind.Tick();
        }

        internal static void SetConnected(string device, bool connected)
        {
            device = device.Trim('<', '>').ToLowerInvariant();
            if (connected ? !disconnected.Remove(device) : !disconnected.Add(device))
                return;
            foreach (var player in players.ToList().Where(p => p.SchemeUses(device)))
                (connected ? (UnityEvent<PlayerInput>)player.deviceRegainedEvent : player.deviceLostEvent).Invoke(player);
        }

        internal static void Reset()
        {
            queue.Clear();
            values.Clear();
            enabledActions.Clear();
            rebinds.Clear();
            players.Clear();
            disconnected.Clear();
        }
    }

    public class InputDevice
    {
        public string name { get; internal set; }
    }

    public class InputControl
    {
        public string path { get; internal set; }
    }

    public class InputControl<TValue> : InputControl
    {
        public TValue ReadValue() => InputAction.Convert<TValue>(InputSystem.Read(path));
    }

    public class Vector2Control : InputControl<Vector2> { }

    public class Mouse : InputDevice
    {
        /// <summary>
        /// This stub always returns the same instance, never null, whereas Unity's Mouse.current is
        /// null when no mouse is present.
        /// </summary>
        public static Mouse current { get; } = new Mouse { name = "Mouse" };
        public Vector2Control position { get; } = new Vector2Control { path = "<Mouse>/position" };
    }

    public enum InputActionType { Value, Button, PassThrough }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>
    /// This stub makes InputBinding a class, while Unity's is a struct. Bindings read through
    /// InputAction.bindings are therefore the same objects the action holds. Setting overridePath
    /// on one changes the action here, where in Unity it would only change a copy.
    /// </summary>
    public class InputBinding
    {
        public string name;
        public string id;
        public string path;
        public string overridePath;
        public string action;
        public bool isComposite;
        public bool isPartOfComposite;
        public string effectivePath => overridePath ?? path;
    }

    public class InputAction
    {
        internal readonly List<InputBinding> bindingList = new List<InputBinding>();
        Vector2 value;

        public string name { get; internal set; }
        public Guid id { get; internal set; }
        public InputActionType type { get; internal set; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => bindingList.ToArray();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
            /// <summary>As in Unity, the action's live phase, not the one the callback was fired with.</summary>
            public InputActionPhase phase => action == null ? InputActionPhase.Disabled : action.phase;
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => action == null ? default : action.ReadValue<TValue>();
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(value);

        internal static TValue Convert<TValue>(Vector2 raw)
        {
            if (typeof(TValue) == typeof(Vector2))
                return (TValue)(object)raw;
            if (typeof(TValue) == typeof(Vector3))
                return (TValue)(object)(Vector3)raw;
            if (typeof(TValue) == typeof(bool))
                return (TValue)(object)(raw.x >= 0.5f);
            // Every other TValue gets the x component here. Bool is read with a 0.5 threshold, and
            // Vector3 is widened from the Vector2. Unity instead throws InvalidOperationException
            // when the requested type does not match the control's value type. A TValue such as
            // int fails here with InvalidCastException, because a boxed float cannot be unboxed to
            // int.
            return (TValue)(object)raw.x;
        }

        public void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            // In this stub Enable only stores the current value and fires no callbacks. Unity runs
            // an initial state check for Value actions, so a control already held on Enable starts
            // and performs at once. Here that happens only on the next queued event for a bound
            // control.
            value = Compute();
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!enabled)
                return;
            InputSystem.enabledActions.Remove(this);
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed)
            {
                value = Vector2.zero;
                Fire(InputActionPhase.Canceled, canceled);
            }
            enabled = false;
            phase = InputActionPhase.Disabled;
        }

        internal bool Binds(string path) => bindingList.Any(b => !b.isComposite && InputSystem.Matches(b.effectivePath, path));

        /// <summary>Strongest binding wins; a 2D vector composite adds up its up/down/left/right parts.</summary>
        Vector2 Compute()
        {
            Vector2 best = Vector2.zero;
            for (int i = 0; i < bindingList.Count; i++)
            {
                var binding = bindingList[i];
                Vector2 current;
                if (binding.isComposite)
                {
                    current = Vector2.zero;
                    for (int p = i + 1; p < bindingList.Count && bindingList[p].isPartOfComposite; p++)
                    {
                        float amount = InputSystem.Read(bindingList[p].effectivePath).x;
                        // Parts are told apart only by the names up, down, left and right,
                        // whatever the composite's type. In this stub a 1D axis composite with
                        // negative and positive parts adds nothing and stays at zero, unlike in
                        // Unity.
                        switch (bindingList[p].name)
                        {
                            case "up": current.y += amount; break;
                            case "down": current.y -= amount; break;
                            case "left": current.x -= amount; break;
                            case "right": current.x += amount; break;
                        }
                    }
                }
                else if (!binding.isPartOfComposite)
                {
                    current = InputSystem.Read(binding.effectivePath);
                }
                else
                {
                    continue;
                }
                // The composite sum is not normalized in this stub. For example, up plus right
                // gives (1, 1) with magnitude about 1.41. Unity's 2D vector composite normalizes
                // digital input by default, which gives about (0.71, 0.71).
                if (current.magnitude > best.magnitude)
                    best = current;
            }
            return best;
        }

        internal void Evaluate()
        {
            var previous = value;
            value = Compute();
            bool actuated = type == InputActionType.Button ? value.magnitude >= 0.5f : value.magnitude > 0;
            bool inProgress = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
            if (type == InputActionType.PassThrough)
            {
                Fire(InputActionPhase.Performed, performed);
            }
            else if (actuated && !inProgress)
            {
                Fire(InputActionPhase.Started, started);
                if (enabled)
                    Fire(InputActionPhase.Performed, performed);
            }
            else if (!actuated && inProgress)
            {
                Fire(InputActionPhase.Canceled, canceled);
                if (enabled)
                    phase = InputActionPhase.Waiting;
            }
            else if (actuated && type == InputActionType.Value && previous != value)
            {
                Fire(InputActionPhase.Performed, performed);
            }
        }

        void Fire(InputActionPhase newPhase, Action<CallbackContext> callbacks)
        {
            phase = newPhase;
            if (callbacks == null)
                return;
            var context = new CallbackContext { action = this };
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(context);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actionList = new List<InputAction>();

        public string name { get; internal set; }
        public Guid id { get; internal set; }
        public InputActionAsset asset { get; internal set; }
        public bool enabled => actionList.Any(a => a.enabled);

        public void Enable() => actionList.ForEach(a => a.Enable());
        public void Disable() => actionList.ForEach(a => a.Disable());
        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false) =>
            actionList.FirstOrDefault(a => InputSystem.Named(a.name, a.id, nameOrId))
            ?? (throwIfNotFound ? throw new ArgumentException($"No action '{nameOrId}' in map '{name}'", nameof(nameOrId)) : null);

        public void RemoveAllBindingOverrides() => actionList.SelectMany(a => a.bindingList).ToList().ForEach(b => b.overridePath = null);
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();
        internal readonly List<(string name, string[] devices)> schemes = new List<(string, string[])>();

        /// <summary>Reads the Input System's .inputactions JSON: maps with actions and bindings, and control schemes.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var root = JsonNode.Parse(json);
            var asset = CreateInstance<InputActionAsset>();
            asset.name = (string)root["name"] ?? "";
            foreach (var mapNode in root["maps"]?.AsArray() ?? new JsonArray())
            {
                var map = new InputActionMap { name = (string)mapNode["name"], id = ParseId(mapNode["id"]), asset = asset };
                foreach (var actionNode in mapNode["actions"]?.AsArray() ?? new JsonArray())
                    map.actionList.Add(new InputAction
                    {
                        name = (string)actionNode["name"],
                        id = ParseId(actionNode["id"]),
                        type = Enum.Parse<InputActionType>((string)actionNode["type"] ?? "Button"),
                        actionMap = map
                    });
                foreach (var bindingNode in mapNode["bindings"]?.AsArray() ?? new JsonArray())
                {
                    var binding = bindingNode.Deserialize<InputBinding>(new JsonSerializerOptions { IncludeFields = true });
                    binding.id ??= Guid.NewGuid().ToString();
                    map.FindAction(binding.action, true).bindingList.Add(binding);
                }
                asset.maps.Add(map);
            }
            foreach (var scheme in root["controlSchemes"]?.AsArray() ?? new JsonArray())
                asset.schemes.Add(((string)scheme["name"], scheme["devices"].AsArray().Select(d => ((string)d["devicePath"]).Trim('<', '>').ToLowerInvariant()).ToArray()));
            return asset;
        }

        static Guid ParseId(JsonNode node) => node == null ? Guid.NewGuid() : Guid.Parse((string)node);

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false) =>
            maps.FirstOrDefault(m => InputSystem.Named(m.name, m.id, nameOrId))
            ?? (throwIfNotFound ? throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId)) : null);

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            var found = slash > 0
                ? FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1))
                : maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'", nameof(actionNameOrId));
            return found;
        }

        public void Enable() => maps.ForEach(m => m.Enable());
        public void Disable() => maps.ForEach(m => m.Disable());

        public void RemoveAllBindingOverrides() => maps.ForEach(m => m.RemoveAllBindingOverrides());

        /// <summary>Only bindings with an override are written: {"bindings":[...]}.</summary>
        public string SaveBindingOverridesAsJson()
        {
            var list = this.SelectMany(a => a.bindingList.Where(b => b.overridePath != null)
                .Select(b => new { action = a.actionMap.name + "/" + a.name, id = b.id, path = b.overridePath, interactions = "", processors = "" }));
            return JsonSerializer.Serialize(new { bindings = list }, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            var entries = JsonNode.Parse(json)["bindings"].AsArray();
            if (removeExisting)
                RemoveAllBindingOverrides();
            foreach (var entry in entries)
            {
                var binding = this.SelectMany(a => a.bindingList).FirstOrDefault(b => b.id == (string)entry["id"]);
                if (binding != null)
                    binding.overridePath = (string)entry["path"];
            }
        }

        public IEnumerator<InputAction> GetEnumerator() => maps.SelectMany(m => m.actionList).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            return reference;
        }
    }

    public static class InputActionRebindingExtensions
    {
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action) => new RebindingOperation(action);

        /// <summary>
        /// Listens for the next pressed control that is not excluded; after a match it waits for a better
        /// one, then writes it as the override of every binding of the action.
        /// </summary>
        public sealed class RebindingOperation : IDisposable
        {
            readonly InputAction targetAction;
            readonly List<string> excluded = new List<string>();
            string cancelPath;
            float waitForAnother;
            Action<RebindingOperation> onComplete;
            Action<RebindingOperation> onCancel;
            string candidate;
            double candidateTime;

            internal RebindingOperation(InputAction action) => targetAction = action;

            public RebindingOperation WithControlsExcluding(string path)
            {
                excluded.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string path)
            {
                cancelPath = path;
                return this;
            }

            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                waitForAnother = seconds;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                onCancel = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                if (targetAction.enabled)
                    throw new InvalidOperationException($"Cannot rebind action '{targetAction.name}' while it is enabled");
                InputSystem.rebinds.Add(this);
                return this;
            }

            public void Dispose() => InputSystem.rebinds.Remove(this);

            internal void OnControl(string path, Vector2 value)
            {
                if (value.magnitude < 0.5f)
                    return;
                if (cancelPath != null && InputSystem.Matches(cancelPath, path))
                {
                    Dispose();
                    onCancel?.Invoke(this);
                    return;
                }
                if (excluded.Any(e => InputSystem.Matches(e, path)))
                    return;
                candidate = path;
                candidateTime = StandIn.realtime;
            }

            internal void Tick()
            {
                if (candidate == null || StandIn.realtime - candidateTime < waitForAnother)
                    return;
                targetAction.bindingList.ForEach(binding => binding.overridePath = candidate);
                Dispose();
                onComplete?.Invoke(this);
            }
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        InputActionMap current;

        public InputActionAsset actions { get; set; }
        public string defaultActionMap { get; set; }
        public string currentControlScheme { get; private set; }
        public ReadOnlyArray<ActionEvent> actionEvents { get; set; }
        public DeviceLostEvent deviceLostEvent { get; } = new DeviceLostEvent();
        public DeviceRegainedEvent deviceRegainedEvent { get; } = new DeviceRegainedEvent();
        public ControlsChangedEvent controlsChangedEvent { get; } = new ControlsChangedEvent();

        /// <summary>Switching disables the old map and enables the new one.</summary>
        public InputActionMap currentActionMap
        {
            get => current;
            set
            {
                current?.Disable();
                current = value;
                current?.Enable();
            }
        }

        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = actions.FindActionMap(mapNameOrId, true);
        public void ActivateInput() => (current ??= actions.FindActionMap(defaultActionMap ?? actions.maps[0].name))?.Enable();
        public void DeactivateInput() => current?.Disable();

        void OnEnable()
        {
            foreach (var action in actions)
            {
                action.started += Dispatch;
                action.performed += Dispatch;
                action.canceled += Dispatch;
            }
            currentControlScheme ??= actions.schemes.Select(s => s.name).FirstOrDefault();
            InputSystem.players.Add(this);
            ActivateInput();
        }

        void OnDisable()
        {
            DeactivateInput();
            InputSystem.players.Remove(this);
            foreach (var action in actions)
            {
                action.started -= Dispatch;
                action.performed -= Dispatch;
                action.canceled -= Dispatch;
            }
        }

        /// <summary>
        /// In this stub callbacks always go to actionEvents, matched by action id, as with Unity's
        /// Invoke Unity Events behaviour. PlayerInput's other notification behaviours are not
        /// offered: sending messages, broadcasting messages and C# events. If actionEvents was
        /// never set, the empty ReadOnlyArray enumerates nothing and no event fires.
        /// </summary>
        void Dispatch(InputAction.CallbackContext context)
        {
            foreach (var actionEvent in actionEvents.Where(e => e.actionId == context.action.id.ToString()))
                actionEvent.Invoke(context);
        }

        internal bool SchemeUses(string device) => actions.schemes.Any(s => s.name == currentControlScheme && s.devices.Contains(device));

        internal void UsedDevice(string device)
        {
            if (SchemeUses(device))
                return;
            var scheme = actions.schemes.FirstOrDefault(s => s.devices.Contains(device));
            if (scheme.name == null)
                return;
            currentControlScheme = scheme.name;
            controlsChangedEvent.Invoke(this);
        }

        public class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            public string actionId { get; }
            public string actionName { get; }
            public ActionEvent(InputAction action)
            {
                actionId = action.id.ToString();
                actionName = action.actionMap.name + "/" + action.name;
            }
        }

        public class DeviceLostEvent : UnityEvent<PlayerInput> { }
        public class DeviceRegainedEvent : UnityEvent<PlayerInput> { }
        public class ControlsChangedEvent : UnityEvent<PlayerInput> { }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IEnumerable<TValue>
    {
        readonly TValue[] array;
        public ReadOnlyArray(TValue[] array) => this.array = array;
        public TValue this[int index] => array[index];
        public static implicit operator ReadOnlyArray<TValue>(TValue[] array) => new ReadOnlyArray<TValue>(array);
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
