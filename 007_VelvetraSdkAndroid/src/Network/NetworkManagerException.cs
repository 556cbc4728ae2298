/*
 * Plain data holder carrying an exception description as a string; it does not derive from
 * Exception.
 */
using System;

namespace Velvetra.Device.Engine.Network
{
    public class NetworkManagerException
    {
        public string Exception { get; set; }
    }
}
