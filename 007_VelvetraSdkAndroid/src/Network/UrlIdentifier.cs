/*
 * Bundles a request's URL, method and parameter map with a file key, an identifier and a
 * StatusQueueBuffer status value.
 */
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Network
{
    public class UrlIdentifier
    {
        public string FileKey { get; set; }
        public string Url { get; set; }
        public Dictionary<string, string> Params { get; set; }
        public string Method { get; set; }
        public string Identifier { get; set; }
        public StatusQueueBuffer Status { get; set; }
    }
}
