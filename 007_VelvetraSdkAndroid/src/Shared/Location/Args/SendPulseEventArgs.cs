/*
 * Event arguments that carry a single Exception in Error.
 */
using System;

namespace Velvetra.Device.Engine.Shared.Location.Args
{
    public class SendPulseEventArgs : EventArgs
    {
        public Exception Error { get; set; }
    }
}
