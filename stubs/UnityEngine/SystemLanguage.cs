// Stand-in for UnityEngine.SystemLanguage: the languages the device code tells apart.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Portuguese
    }
}
