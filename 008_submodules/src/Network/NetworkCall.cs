using UnityEngine;

namespace Velvetra.Device.Engine.Unity.Network
{
    //Class to read/write the urls, wwww calls and waiting time
    public class NetworkCall
    {
        public string Url { get; set; }
        /// <summary>
        /// Settable by anyone; nothing here keeps Caller and Url in step.
        /// </summary>
        public WWW Caller { get; set; }
        public double WaitingTime { get; set; }
    }
}
