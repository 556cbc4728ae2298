/*
 * Plain position holder with latitude, longitude and accuracy as doubles.
 */
namespace Velvetra.Device.Engine.Location
{
    public class GeolocationPosition
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }
}
