// Stand-in for UnityEngine.Input (engine not available here): the start program's taps press the mouse for one frame.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Input
    {
        static bool s_Down, s_Up;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }
        public static bool multiTouchEnabled { get; set; }

        // A tap: GetMouseButtonDown(0) and GetMouseButtonUp(0) are true during the next frame.
        public static void SimulateClick()
        {
            s_Down = true;
            s_Up = true;
        }

        internal static void EndFrame() { s_Down = s_Up = false; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
    }
}
