// Stand-in for UnityEngine.Input: the location service, and the mouse, keys and typed text that the host sets each frame.
namespace UnityEngine
{
    public static class Input
    {
        public static readonly LocationService location = new LocationService();

        /// <summary>Mouse in screen pixels, y from the bottom.</summary>
        public static Vector3 mousePosition;

        public static string inputString = "";

        public static Touch[] touches = new Touch[0];

        /// <summary>Set by the host: the left button is held / went down / was released this frame; the key pressed this frame.</summary>
        public static bool MouseHeld, MouseDown, MouseUp;
        public static KeyCode KeyDown;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && MouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && MouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == KeyDown;
        }
    }
}
