namespace Velvetra.Device.Engine
{
    /// <summary>
    /// Values of EvritroConstants.DeviceTypeCode by platform: iOS (GamePage sends 4 and 5, Android, to the market, all others to iTunes).
    /// </summary>
    public static class DeviceTypeCode
    {
        /// <summary>
        /// 6 does not clash with the DeviceType values 1, 2 and 4.
        /// </summary>
        public const int IOS = 6;
    }
}
