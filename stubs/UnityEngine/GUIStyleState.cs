// Stand-in for UnityEngine.GUIStyleState: a style's text colour.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}
