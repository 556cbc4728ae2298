/*
 * Request data for a score query, identified only by the Velvetra ID key.
 */
namespace Velvetra.Device.Engine.Services
{
    public class RetrieveScoreRequest
    {
        public string VelvetraIDKey { get; set; }
    }
}
