// Stand-in for UnityEngine.TextAnchor: the anchors the project uses.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerCenter = 7
    }
}
