/*
 * Input to VelvetraADManager.GetAdAsync; each property is sent as one POST parameter, and the
 * position supplies the latitude and longitude.
 */
using Velvetra.Device.Engine.Location;

namespace Velvetra.Device.Engine.Services
{
    public class RetrieveAdRequest
    {
        public RetrieveAdRequest()
        {
            // A position object is created up front so GetAdAsync can read Latitude and Longitude
            // even when the caller sets no location.
            GeolocationPosition = new GeolocationPosition();
        }

        public string ClientVersion { get; set; }

        public string ProductKey { get; set; }

        public string VelvetraIDKey { get; set; }

        public int AdIndex { get; set; }

        public int DeviceTypeCode { get; set; }

        public string DeviceString { get; set; }

        public double DeviceWidth { get; set; }

		public double DeviceHeight { get; set; }

        public GeolocationPosition GeolocationPosition { get; set; }
    }
}
