/*
 * Event data carrying the Uri involved in a navigation event.
 */
using System;

namespace Velvetra.Device.Engine.Network
{
    public class NavigationArgs : EventArgs
    {
        public Uri Uri { get; set; }
    }
}
