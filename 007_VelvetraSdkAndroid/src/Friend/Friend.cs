/*
 * Data holder for one friend: Velvetra ID key, username, picture and Facebook ID.
 */
namespace Velvetra.Device.Engine.Friend
{
    public class Friend
    {
        public string VelvetraIdKey { get; set; }
        public string Username { get; set; }
        public string Picture { get; set; }
        public string FacebookId { get; set; }
    }
}
