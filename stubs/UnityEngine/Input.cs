// Stand-in for UnityEngine.Input: the device's location service.
namespace UnityEngine
{
    public static class Input
    {
        public static readonly LocationService location = new LocationService();
    }
}
