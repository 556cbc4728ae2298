using System;

namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// CreateVelvetraID event args
    /// </summary>
    public class CreateVelvetraIDArgs : EventArgs
    {
        /// <summary>
        /// Id Return Code
        /// </summary>
        public int IdReturnCode { get; set; }
        /// <summary>
        /// Error message if any
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Velvetra ID User Key
        /// </summary>
        public string VelvetraIdKey { get; set; }
        /// <summary>
        /// Velvetra ID User Auth Token
        /// </summary>
        public string AuthToken { get; set; }
    }
}
