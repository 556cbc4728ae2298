/*
 * Checks that GeolocationManager.Geolocation reads a "latitude;longitude" string with '.' decimals
 * correctly even when the current culture, pt-BR, uses a comma as its decimal separator.
 */
using System.Globalization;
using Velvetra.Device.Engine.Unity.Location;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class GeolocationManagerTests
    {
        [Fact]
        public void TheWebHostsPositionReadsTheSameUnderACommaCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            int deviceType = EvritroConstants.DeviceTypeCode;
            EvritroConstants.DeviceTypeCode = 1;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
                GeolocationManager geolocation = new GeolocationManager();
                geolocation.Geolocation("-23.5;-46.625");
                Assert.Equal(-23.5, geolocation.Position.Latitude);
                Assert.Equal(-46.625, geolocation.Position.Longitude);
            }
            finally
            {
                // Both statics are restored in finally, so the culture and device type do not leak
                // into other tests even when an assert fails.
                CultureInfo.CurrentCulture = culture;
                EvritroConstants.DeviceTypeCode = deviceType;
            }
        }
    }
}
