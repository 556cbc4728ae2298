/*
 * Event data for a finished download: source URL, file name, raw bytes and an untyped object form
 * of the file.
 */
using System;

namespace Velvetra.Device.Engine.Network
{
    public class DownloadCompletedArgs : EventArgs
    {

        public string Url { get; set; }
        public object TypedFile { get; set; }

        public string FileName { get; set; }

        public byte[] File { get; set; }

    }
}
