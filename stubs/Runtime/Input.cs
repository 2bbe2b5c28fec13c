// Stand-in for UnityEngine's Input and Cursor: the host sets the mouse, keys, axes and typed text;
// the Down/Up edges, axes and typed text last until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string typed = "";

        static Input()
        {
            EngineHost.PostLateUpdate += EndFrame;
            EngineHost.OnReset += () =>
            {
                EndFrame();
                keys.Clear();
                System.Array.Clear(buttons, 0, buttons.Length);
                mousePosition = Vector3.zero;
            };
        }

        // Host side: the pointer in screen pixels, a key or mouse button going down/up, an axis value
        // (e.g. "Mouse ScrollWheel") and the text typed this frame.
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get => typed; set => typed = value ?? ""; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
                keys.Add(key);
            else if (keys.Remove(key))
                keysUp.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (buttons[button] == pressed)
                return;
            buttons[button] = pressed;
            buttonsDown[button] |= pressed;
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        // After each frame's LateUpdate the edges, axes and typed text are spent.
        static void EndFrame()
        {
            keysUp.Clear();
            System.Array.Clear(buttonsDown, 0, buttonsDown.Length);
            axes.Clear();
            inputString = "";
        }

        // Game side. Text typed this frame means a key is held in it.
        public static bool anyKey => keys.Count > 0 || buttons[0] || buttons[1] || buttons[2] || inputString.Length > 0;
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
    }

    public static class Cursor
    {
        // The last cursor set (null: the system one), for the host to read.
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }
}
