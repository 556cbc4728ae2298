/*
 * Data for a native login result: a success flag with the tokens it yields, as event arguments or
 * a plain object.
 */
using System;

namespace Velvetra.Device.Engine.Hardware
{
    public class NativeLoginCompletedArgs : EventArgs
    {
        public bool LoginOK { get; set; }
        public string AuthToken { get; set; }
        public string AccessToken { get; set; }
    }
    public class FacebookLoginArgs
    {
        public bool LoginOK { get; set; }
        public string AccessToken { get; set; }
    }
}
