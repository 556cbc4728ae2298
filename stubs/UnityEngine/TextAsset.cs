// Stand-in for UnityEngine.TextAsset: a named text.
namespace UnityEngine
{
    public class TextAsset
    {
        public string name;
        public string text;
    }
}
