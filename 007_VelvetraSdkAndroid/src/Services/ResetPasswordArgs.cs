/*
 * Event data for a password reset reply: a numeric return code and a message.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class ResetPasswordArgs : EventArgs
    {
        public int IdReturnCode { get; set; }

        public string Message { get; set; }
    }
}
