/*
 * Event arguments naming the bundle that a load event concerns.
 */
using System;

namespace Velvetra.Device.Engine.Content
{
    public class LoadBundleArgs : EventArgs
    {
        public string Name { get; set; }
    }
}
