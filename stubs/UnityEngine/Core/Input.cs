// Stand-in for UnityEngine.Input (the Unity engine is not on this machine): state that the host or a test
// sets (stand-in only: SetKey, SetMouseButton, touches, mousePosition), read by the game during the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static bool touchSupported { get; set; }
        public static bool anyKey => sHeld.Count > 0;
        public static bool anyKeyDown => sDown.Count > 0;

        /// <summary>Stand-in only: presses or releases a key (mouse buttons are KeyCode.Mouse0..2) for this frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && sHeld.Add(key)) sDown.Add(key);
            if (!pressed && sHeld.Remove(key)) sUp.Add(key);
        }

        public static bool GetKey(KeyCode key) => sHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void EndFrame() { sDown.Clear(); sUp.Clear(); }
    }
}
