// Stand-in for UnityEngine.LocationInfo: a position.
namespace UnityEngine
{
    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }
}
