// Stand-in for UnityEngine.Handheld: a vibration is recorded and printed like the Application calls.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
            Application.Record("Vibrate");
        }
    }
}
