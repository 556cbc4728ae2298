namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// Create VelvetraID Request parameters
    /// </summary>
    public class CreateVelvetraIDRequest
    {
        /// <summary>
        /// Velvetra ID Email
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Velvetra ID Password
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Velvetra ID UserName
        /// </summary>
        public string Username { get; set; }
    }
}
