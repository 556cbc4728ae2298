/*
 * Parameters for requesting one book: its ID plus the user's key and token.
 */
namespace Velvetra.Device.Engine.Services
{
    public class GetBookRequest
    {
        public string BookID { get; set; }
        public string VelvetraIDKey { get; set; }
        public string AuthToken { get; set; }
    }
}
