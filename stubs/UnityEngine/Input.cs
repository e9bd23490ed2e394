// Stand-in for Unity's Input (the engine is not here): the host sets the mouse and the touches (it
// presses no key); the engine turns them into per-frame state in BeginFrame/EndFrame.

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        T = 116
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool mousePressed;
        private static bool mouseWasPressed;
        private static bool mouseDown;
        private static bool mouseUp;
        private static Touch[] pendingTouches;
        private static Touch[] frameTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount => frameTouches.Length;

        public static Touch GetTouch(int index) => frameTouches[index];

        // Only the left button (0) exists here.
        public static bool GetMouseButton(int button) => button == 0 && mouseWasPressed;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        public static bool GetKeyDown(KeyCode key) => false;

        // Host: where the pointer is and whether the left button is held from the next frame on.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            mousePressed = pressed;
        }

        // Host: the touches of the next frame only (unless set again).
        public static void SetTouches(params Touch[] touches)
        {
            pendingTouches = touches ?? new Touch[0];
        }

        internal static void BeginFrame()
        {
            mouseDown = mousePressed && !mouseWasPressed;
            mouseUp = !mousePressed && mouseWasPressed;
            mouseWasPressed = mousePressed;

            frameTouches = pendingTouches ?? new Touch[0];
            pendingTouches = null;
        }

        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            frameTouches = new Touch[0];
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mousePressed = false;
            mouseWasPressed = false;
            mouseDown = false;
            mouseUp = false;
            pendingTouches = null;
            frameTouches = new Touch[0];
            multiTouchEnabled = true;
        }
    }
}
