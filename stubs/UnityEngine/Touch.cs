// Stand-in for UnityEngine.Touch: one finger on the screen.
namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }
}
