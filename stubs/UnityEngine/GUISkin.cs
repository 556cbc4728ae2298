// Stand-in for UnityEngine.GUISkin: the styles the project reads.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUISettings settings = new GUISettings();
    }
}
