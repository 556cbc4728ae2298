/*
 * Event data raised by VelvetraADManager for one ad reply. AdIndex ties the reply to its request,
 * and JsonString keeps the raw reply text for fields not copied out.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class RetrieveAdArgs : EventArgs
    {
        public int AdIndex { get; set; }

        public int AdReturnCode { get; set; }

        public string Message { get; set; }

        public int AdSource { get; set; }

        public string PubId { get; set; }

        public string ImageUrl { get; set; }

        public int AdTargetType { get; set; }

        public string TargetKey { get; set; }

        public string JsonString { get; set; }
    }
}
