namespace Velvetra.Device.Engine
{
    /// <summary>
    /// Values of EvritroConstants.DeviceTypeCode for tablets: the 7-inch tablet keeps the book's files under Content\.
    /// </summary>
    public static class TabletDevice
    {
        /// <summary>
        /// A const value is copied into callers at compile time, so changing it needs those callers
        /// rebuilt.
        /// </summary>
        public const int Tablet7 = 7;
    }
}
