/*
 * Event data for a shelf request's result; the constructor starts Books as an empty list, so
 * readers can enumerate it without a null check.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Services
{
    public class GetShelfArgs : EventArgs
    {
        public GetShelfArgs()
        {
            this.Books = new List<Book>();
        }

        public int BookReturnCode { get; set; }
        public string Message { get; set; }
        public string ServicesVersion { get; set; }
        public List<Book> Books { get; set; }

    }
}
