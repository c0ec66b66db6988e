// Stand-in for Unity's legacy input (UnityEngine.Input, KeyCode, Touch): not the real thing. Key and
// mouse state comes from the host's StandIn.Press/Release/MoveMouse; axes are read raw from their keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
    }

    /// <summary>
    /// Only fingerId and position exist in this stub, while Unity's Touch also carries phase,
    /// deltaPosition, tapCount and further touch data.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedSinceFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedSinceFrame = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static Vector2 mouseMoved;
        static Vector2 mouseDelta;
        static float scrollThisFrame;
        internal static float scrollDelta;
        internal static Touch[] touches = Array.Empty<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Unity's default axes, read raw (no smoothing).</summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Mathf.Clamp(Pair(KeyCode.D, KeyCode.A) + Pair(KeyCode.RightArrow, KeyCode.LeftArrow), -1, 1);
                case "Vertical":
                    return Mathf.Clamp(Pair(KeyCode.W, KeyCode.S) + Pair(KeyCode.UpArrow, KeyCode.DownArrow), -1, 1);
                case "Mouse X":
                    return mouseDelta.x * 0.1f;
                case "Mouse Y":
                    return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel":
                    return scrollThisFrame;
                default:
                    throw new ArgumentException($"Input Axis {axisName} is not setup.");
            }
        }

        static float Pair(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);

        internal static void SetControl(string device, string control, Vector2 value)
        {
            if (control == "position")
            {
                mouseMoved += value - (Vector2)mousePosition;
                mousePosition = value;
                return;
            }
            var key = ToKeyCode(device, control);
            if (key == KeyCode.None)
                return;
            if (value.x >= 0.5f && held.Add(key))
                pressedSinceFrame.Add(key);
            else if (value.x < 0.5f && held.Remove(key))
                releasedSinceFrame.Add(key);
        }

        static KeyCode ToKeyCode(string device, string control)
        {
            string[] mouse = { "leftButton", "rightButton", "middleButton" };
            string[] gamepad = { "buttonSouth", "buttonEast", "buttonWest", "buttonNorth", "leftShoulder", "rightShoulder", "select", "start" };
            if (device == "mouse")
                return Array.FindIndex(mouse, m => m.Equals(control, StringComparison.OrdinalIgnoreCase)) is var m and >= 0 ? KeyCode.Mouse0 + m : KeyCode.None;
            if (device == "gamepad")
                return Array.FindIndex(gamepad, g => g.Equals(control, StringComparison.OrdinalIgnoreCase)) is var g and >= 0 ? KeyCode.JoystickButton0 + g : KeyCode.None;
            if (control == "enter")
                return KeyCode.Return;
            if (control.StartsWith("digit"))
                control = "Alpha" + control.Substring(5);
            return Enum.TryParse(control.Replace("ctrl", "control"), true, out KeyCode key) ? key : KeyCode.None;
        }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pressedSinceFrame);
            up = new HashSet<KeyCode>(releasedSinceFrame);
            pressedSinceFrame.Clear();
            releasedSinceFrame.Clear();
            mouseDelta = mouseMoved;
            mouseMoved = Vector2.zero;
            scrollThisFrame = scrollDelta;
            scrollDelta = 0;
        }

        internal static void Reset()
        {
            held.Clear();
            pressedSinceFrame.Clear();
            releasedSinceFrame.Clear();
            down.Clear();
            up.Clear();
            mouseMoved = mouseDelta = Vector2.zero;
            mousePosition = Vector3.zero;
            scrollDelta = scrollThisFrame = 0;
            touches = Array.Empty<Touch>();
        }
    }
}
