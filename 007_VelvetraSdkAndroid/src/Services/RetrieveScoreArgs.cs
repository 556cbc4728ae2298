/*
 * Event data for a score query: a return code, a message and the list of score entries.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Services
{
    public class RetrieveScoreArgs : EventArgs
    {
        public RetrieveScoreArgs()
        {
            // Items starts as an empty list, so handlers can iterate it without a null check.
            Items = new List<ScoreItem>();
        }

        public int ScoreReturnCode { get; set; }

        public string Message { get; set; }

        public List<ScoreItem> Items { get; set; }
    }
}
