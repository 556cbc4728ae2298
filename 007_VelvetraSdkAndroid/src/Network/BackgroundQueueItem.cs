/*
 * One persisted background request: URL with its queueTag, method, parameters, display name, UTC
 * date and priority. Size counts characters: the Url length plus every parameter key and value
 * length, with null values counting zero. For example, a 10-character Url with {"id":"42"} gives
 * 14.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvetra.Device.Engine.Network
{
    public class BackgroundQueueItem
    {
        public Guid Tag { get; set; }

        public string Url { get; set; }

        public string Method { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public string DisplayName { get; set; }

        public DateTime Date { get; set; }

        public BackgroundQueuePriority BackgroundQueuePriority { get; set; }

        public int Size
        {
            get
            {
                return Url.Length + (Parameters == null ? 0 : Parameters.Sum(o => o.Key.Length) + Parameters.Sum(o => (o.Value ?? string.Empty).Length));
            }
        }
    }
}
