// Stand-in for UnityEngine.Input, KeyCode, Touch and Cursor: input state that a test driver sets, read the way Unity's is.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Members here take sequential values from 0. In Unity's KeyCode, Backspace is 8, Return 13,
    /// Escape 27, Space 32 and A 97, so casting a key to or from int gives other numbers here.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Delete,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        Alpha6,
        Alpha7,
        Alpha8,
        Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift,
        LeftShift,
        RightControl,
        LeftControl,
        RightAlt,
        LeftAlt
    }

    /// <summary>
    /// Carries only position and deltaPosition. Unity's Touch also has fingerId, phase, tapCount
    /// and more, which code reading this stub cannot get.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    // Keys, mouse buttons and named buttons are held between a press and a release; the *Down and *Up
    // answers last until EndFrame, which the player loop calls at the end of each frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>();
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly HashSet<int> mouseUp = new HashSet<int>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];
        static string[] joystickNames = new string[0];
        static Vector3 mouse;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseUp.Contains(button);
        }

        /// <summary>
        /// A button name that was never pressed reads false here, in these three button methods.
        /// Unity throws an ArgumentException for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return buttonsHeld.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonsUp.Contains(buttonName);
        }

        // No smoothing headless: an axis reads what the driver last set (0 if never set).
        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        /// <summary>
        /// An axis the driver never set reads 0 here. Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static string[] GetJoystickNames()
        {
            return (string[])joystickNames.Clone();
        }

        // Unity's key names: "a", "1", "space", "up", "left shift", ...
        static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            KeyCode key;
            if (n.Length > 0 && !char.IsDigit(n[0]) && Enum.TryParse(n.Replace(" ", ""), true, out key) && key != KeyCode.None)
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- driver: what a test or the headless player sets ----

        public static void PressKey(KeyCode key)
        {
            if (keysHeld.Add(key))
            {
                keysDown.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (keysHeld.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        public static void PressMouseButton(int button)
        {
            if (mouseHeld.Add(button))
            {
                mouseDown.Add(button);
            }
        }

        public static void ReleaseMouseButton(int button)
        {
            if (mouseHeld.Remove(button))
            {
                mouseUp.Add(button);
            }
        }

        public static void PressButton(string buttonName)
        {
            if (buttonsHeld.Add(buttonName))
            {
                buttonsDown.Add(buttonName);
            }
        }

        public static void ReleaseButton(string buttonName)
        {
            if (buttonsHeld.Remove(buttonName))
            {
                buttonsUp.Add(buttonName);
            }
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = new Vector3(position.x, position.y, 0f);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] current)
        {
            touches = current == null ? new Touch[0] : (Touch[])current.Clone();
        }

        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names == null ? new string[0] : (string[])names.Clone();
        }

        // Ends the frame: what went down or up this frame is no longer reported.
        public static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        // Back to no input at all.
        public static void Reset()
        {
            EndFrame();
            keysHeld.Clear();
            mouseHeld.Clear();
            buttonsHeld.Clear();
            axes.Clear();
            touches = new Touch[0];
            joystickNames = new string[0];
            mouse = Vector3.zero;
        }
    }

    /// <summary>
    /// Unity's CursorLockMode also has Confined, which this stub lacks.
    /// </summary>
    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
