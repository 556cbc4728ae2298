using System;


namespace Velvetra.Device.Engine.Network
{
    /// <summary>
    /// Event payload for a string fetch; IsCached stays false unless explicitly set.
    /// </summary>
    public class GetStringArgs : EventArgs
    {
        /// <summary>
        /// return string
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// url used to get the return string
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// returns true if method uses cached content
        /// </summary>
        public bool IsCached { get; set; }
    }
}
