// Stand-in for UnityEngine.LocationService: runs once started; the host may set the last position.
namespace UnityEngine
{
    public class LocationService
    {
        public LocationServiceStatus status = LocationServiceStatus.Stopped;
        public LocationInfo lastData;

        public void Start()
        {
            status = LocationServiceStatus.Running;
        }
    }
}
