/*
 * Event data for a book request's result: return code, message, services version, package URL and
 * package count.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class GetBookArgs : EventArgs
    {
        public int BookReturnCode { get; set; }
        public string Message { get; set; }
        public string ServicesVersion { get; set; }
        public string PackageUrl { get; set; }
        public int NumberOfPackages { get; set; }
    }
}
