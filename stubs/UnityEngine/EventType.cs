// Stand-in for UnityEngine.EventType: the GUI passes the host makes.
namespace UnityEngine
{
    public enum EventType
    {
        KeyDown = 4,
        Repaint = 7,
        Used = 12
    }
}
