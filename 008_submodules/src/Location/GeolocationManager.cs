/*
 * Wraps Unity's Input.location service behind IGeolocationManager, except on devices whose type
 * code equals the web code, where Unity's location service is never touched. On other devices the
 * constructor starts the service, and each read of IsAvaiable, CurrentStatus or Position queries
 * Input.location again, with Position copying lastData into one shared _position object. On web
 * devices _position changes only through Geolocation, which parses a "lat;lon" string, while
 * IsAvaiable reports false and CurrentStatus is empty.
 */
using UnityEngine;

namespace Velvetra.Device.Engine.Unity.Location
{
    public partial class GeolocationManager : Engine.Location.IGeolocationManager
    {
        private const int WebDeviceTypeCode = 1;

        private bool _hasGpsStarted = false;
        private bool _isAvaiable;
        private string _status;

        private Engine.Location.GeolocationPosition _position;
        private readonly bool UNITY_WEB;

        public GeolocationManager(bool unityWeb = false)
        {
            // The service is started only off the web, because Input.location is Unity's native
            // location service.
            if (EvritroConstants.DeviceTypeCode != WebDeviceTypeCode && !_hasGpsStarted)
            {
                Input.location.Start();
                _hasGpsStarted = true;
            }

            _position = new Engine.Location.GeolocationPosition();
        }

        public bool IsAvaiable
        {
            get
            {
                bool avaiable = false;
                if (EvritroConstants.DeviceTypeCode != WebDeviceTypeCode)
                {
                    // Initializing, Stopped and Failed all count as unavailable, and on web
                    // devices the result stays false even after Geolocation has supplied a
                    // position.
                    LocationServiceStatus serviceStatus = Input.location.status;
                    if (serviceStatus == LocationServiceStatus.Running)
                    {
                        avaiable = true;
                    }
                    else
                    {
                        avaiable = false;
                    }
                }

                return avaiable;
            }
        }

        public string CurrentStatus
        {
            get
            {
                // Web devices get this empty string rather than a status name.
                string status = string.Empty;
                if (EvritroConstants.DeviceTypeCode != WebDeviceTypeCode)
                {
                    switch (Input.location.status)
                    {
                        case LocationServiceStatus.Failed:
                            status = "Failed";
                            break;
                        case LocationServiceStatus.Initializing:
                            status = "Initializing";
                            break;
                        case LocationServiceStatus.Running:
                            status = "Running";
                            break;
                        case LocationServiceStatus.Stopped:
                            status = "Stopped";
                            break;
                        // Any status outside the four named cases is reported as "Failed".
                        default:
                            status = "Failed";
                            break;
                    }
                }

                return status;
            }
        }

        public void Geolocation(string position)
        {
            // Expects "lat;lon" with a dot decimal separator: "-23.55;-46.63" gives lat -23.55 and
            // lon -46.63. Further segments are ignored, a missing second segment throws
            // IndexOutOfRangeException, and non-numeric text throws FormatException.
            var lat = System.Convert.ToDouble(position.Split(';')[0], System.Globalization.CultureInfo.InvariantCulture);
            var lon = System.Convert.ToDouble(position.Split(';')[1], System.Globalization.CultureInfo.InvariantCulture);

            // This changes the shared instance in place, so any caller still holding an earlier
            // Position result sees the new values.
            _position.Latitude = lat;
            _position.Longitude = lon;
        }

        #region IGeolocationManager Members

        public Engine.Location.GeolocationPosition Position
        {
            get
            {
                if (EvritroConstants.DeviceTypeCode != WebDeviceTypeCode)
                {
                    // The float values from lastData are widened to double. This overwrites
                    // whatever Geolocation or the setter stored, inside the same object that was
                    // returned before.
                    _position.Latitude = Input.location.lastData.latitude;
                    _position.Longitude = Input.location.lastData.longitude;
                }

                return _position;
            }
            set
            {
                // On web devices assignments are dropped, so Geolocation is the only way to change
                // the position there.
                if (EvritroConstants.DeviceTypeCode != WebDeviceTypeCode)
                {
                    _position = value;
                }
            }
        }

        public event Engine.Location.StatusRetrieved OnStatusRetrieved;

        public event Engine.Location.PositionChanged OnPositionChanged;

        public event Engine.Location.GeolocationReady OnGeolocationReady;

        #endregion
    }
}
