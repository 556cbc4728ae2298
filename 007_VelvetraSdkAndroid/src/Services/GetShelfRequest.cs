/*
 * Parameters for a shelf request: the user key and auth token.
 */
namespace Velvetra.Device.Engine.Services
{
    public class GetShelfRequest
    {
        public string VelvetraIDKey { get; set; }
        public string AuthToken { get; set; }

    }
}
