// Stand-in for UnityEngine.Font: a named font.
namespace UnityEngine
{
    public class Font
    {
        public string name;
    }
}
