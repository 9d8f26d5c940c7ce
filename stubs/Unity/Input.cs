// Stand-in for Unity's legacy Input (UnityEngine.Input, KeyCode, Touch), written for this project: not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // The state is set by the player or a test (Set...) and taken over at the start of each frame,
    // so GetKeyDown/GetMouseButtonDown/Up hold for exactly that frame.
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysSet = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_KeysBefore = new HashSet<KeyCode>();
        private static readonly bool[] s_ButtonsSet = new bool[3];
        private static bool[] s_Buttons = new bool[3];
        private static bool[] s_ButtonsBefore = new bool[3];
        private static Vector2 s_ScrollSet;
        private static Vector2 s_Scroll;

        // ---- stand-in only ----

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_KeysSet.Add(key);
            else s_KeysSet.Remove(key);
        }

        public static void SetMouseButton(int button, bool down) => s_ButtonsSet[button] = down;

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Scroll delta for the next frame only.</summary>
        public static void SetScroll(Vector2 delta) => s_ScrollSet = delta;

        /// <summary>What EventSystem.current.IsPointerOverGameObject() answers.</summary>
        public static bool PointerOverUI { get; set; }

        // ---- Unity's ----

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_KeysBefore.Contains(key);

        public static bool GetMouseButton(int button) => s_Buttons[button];
        public static bool GetMouseButtonDown(int button) => s_Buttons[button] && !s_ButtonsBefore[button];
        public static bool GetMouseButtonUp(int button) => !s_Buttons[button] && s_ButtonsBefore[button];

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => s_Scroll;

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        internal static void NextFrame()
        {
            s_KeysBefore = s_Keys;
            s_Keys = new HashSet<KeyCode>(s_KeysSet);
            s_ButtonsBefore = s_Buttons;
            s_Buttons = (bool[])s_ButtonsSet.Clone();
            s_Scroll = s_ScrollSet;
            s_ScrollSet = Vector2.zero;
        }

        internal static void Reset()
        {
            s_KeysSet.Clear();
            s_Keys.Clear();
            s_KeysBefore.Clear();
            for (int i = 0; i < 3; i++) s_ButtonsSet[i] = s_Buttons[i] = s_ButtonsBefore[i] = false;
            s_ScrollSet = s_Scroll = Vector2.zero;
            mousePosition = Vector3.zero;
            PointerOverUI = false;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; }
    }

    // Unity's numbering for the keys the game reads.
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        E = 101,
        Q = 113,
        S = 115,
        W = 119,
        F11 = 292,
        LeftShift = 304,
        LeftAlt = 308,
    }
}
