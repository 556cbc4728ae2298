/*
 * A request holding one Facebook auth string, and empty arguments for a login-close event.
 */
using System;

namespace Velvetra.Device.Engine.Facebook
{
    public class AuthenticateFacebookRequest
    {
        public string AuthFacebook { get; set; }
    }

    public class CloseLoginCompletedArgs : EventArgs
    {
    }
}
