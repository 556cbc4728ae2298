/*
 * Data holder for one book entry: volume, IDs, title, availability code, price with currency,
 * cover image URL and version; GetShelfArgs carries a list of these.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class Book
    {
        public int Volume { get; set; }
        public string BookId { get; set; }
        public string Title { get; set; }
        public int AvailabilityCode { get; set; }
        public double Price { get; set; }
        public string Currency { get; set; }
        public string CoverImageUrl { get; set; }
        public string Version { get; set; }
    }
}
