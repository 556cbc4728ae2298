namespace Velvetra.Device.Engine
{
    /// <summary>
    /// Values of EvritroConstants.DeviceTypeCode: 1 the Windows/web host page (answers Application.ExternalCall), 2 Android (as DownloadBookScene.AndroidDeviceType),
    /// MOBILE: the touch layout of the book's text bar.
    /// </summary>
    public static class DeviceType
    {
        public const int Windows = 1;
        public const int Android = 2;
        /// <summary>
        /// Desktop_NoTouch in EvritroConstants.DeviceType is 2, the same value as Android here.
        /// </summary>
        public const int MOBILE = 4;
    }
}
