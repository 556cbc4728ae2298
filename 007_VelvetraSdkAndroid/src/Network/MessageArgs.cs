using System;

namespace Velvetra.Device.Engine.Network
{
    /// <summary>
    /// Message event args
    /// </summary>
    public class MessageArgs : EventArgs
    {
        /// <summary>
        /// Message parameter
        /// </summary>
        public string Message { get; set; }
    }
}
