using System;

namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// CreateOrderResponseArgs event args
    /// </summary>
    public class CreateOrderResponseArgs : EventArgs
    {
        /// <summary>
        /// Order return code
        /// </summary>
        public int ReturnCode { get; set; }
        /// <summary>
        /// Velvetra Pay Order Key
        /// </summary>
        public string EvritroPayOrderKey { get; set; }
    }
}
