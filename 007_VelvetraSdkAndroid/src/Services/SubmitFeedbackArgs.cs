/*
 * Event data for a feedback submission reply: a return code, the Velvetra ID key and a message.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class SubmitFeedbackArgs : EventArgs
    {
        public int IdReturnCode { get; set; }

        public string VelvetraIdKey { get; set; }

        public string Message { get; set; }
    }
}
