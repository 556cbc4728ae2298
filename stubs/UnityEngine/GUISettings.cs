// Stand-in for UnityEngine.GUISettings: the text cursor colour.
namespace UnityEngine
{
    public class GUISettings
    {
        public Color cursorColor = Color.black;
    }
}
