// Stand-in for UnityEngine.Event: the event of the current OnGUI pass, set by the host.
namespace UnityEngine
{
    public class Event
    {
        public static Event current;

        public EventType type;
        public KeyCode keyCode;

        public void Use()
        {
            type = EventType.Used;
        }
    }
}
