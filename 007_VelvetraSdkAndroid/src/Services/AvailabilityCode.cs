namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// Values of Book.AvailabilityCode: 0 the book may be downloaded (1, not paid, leads to the pay page), 2 offered for a donation.
    /// </summary>
    public static class AvailabilityCode
    {
        /// <summary>
        /// Code 1 has no constant here; only 0 and 2 are named.
        /// </summary>
        public const int AVAILABLE = 0;
        public const int DONATION = 2;
    }
}
