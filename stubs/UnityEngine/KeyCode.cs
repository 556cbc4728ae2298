// Stand-in for UnityEngine.KeyCode: the keys the project reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27
    }
}
