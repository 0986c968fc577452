// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Mouse and keyboard, as the host sets them (Host.MouseScreenPosition, PressMouse, ReleaseMouse, ReleaseKey).</summary>
    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        internal static readonly HashSet<int> s_mouseUp = new HashSet<int>();
        internal static readonly HashSet<KeyCode> s_keyUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static bool GetMouseButtonDown(int button) { return s_mouseDown.Contains(button); }

        public static bool GetMouseButtonUp(int button) { return s_mouseUp.Contains(button); }

        public static bool GetKeyUp(KeyCode key) { return s_keyUp.Contains(key); }

        internal static void ClearFrameInput()
        {
            s_mouseDown.Clear();
            s_mouseUp.Clear();
            s_keyUp.Clear();
        }

        internal static void Reset()
        {
            ClearFrameInput();
            s_mousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
