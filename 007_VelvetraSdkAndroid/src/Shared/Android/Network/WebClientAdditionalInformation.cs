/*
 * Pairs a request URL with the time its connection started.
 */
using System;

namespace Velvetra.Device.Engine.Shared.Android.Network
{
    public class WebClientAdditionalInformation
    {
        public string Url { get; set; }
        public DateTime ConnectionStart { get; set; }
    }
}
