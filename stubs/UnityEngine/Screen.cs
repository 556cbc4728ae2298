// Stand-in for UnityEngine.Screen: a 1280x800 screen, the apps' game size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 800;
        public static bool fullScreen;
    }
}
