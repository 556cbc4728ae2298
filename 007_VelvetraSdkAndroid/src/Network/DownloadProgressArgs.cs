/*
 * Event data reporting download progress as a double Percentage value.
 */
using System;

namespace Velvetra.Device.Engine.Network
{
    public class DownloadProgressArgs : EventArgs
    {
        public double Percentage { get; set; }
    }
}
