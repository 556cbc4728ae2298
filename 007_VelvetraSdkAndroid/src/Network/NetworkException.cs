using System;


namespace Velvetra.Device.Engine.Network
{
    /// <summary>
    /// Network Exception Class
    /// </summary>
    public class NetworkException : Exception
    {
        #region Public Properties
        /// <summary>
        /// Where the exception came from
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Optional additional information
        /// </summary>
        public string AditionalMessage { get; set; }
        #endregion
    }
}
