namespace Velvetra.Device.Engine
{
    /// <summary>
    /// Values of EvritroConstants.DeviceTypeCode: 1 the Windows/web host page (answers Application.ExternalCall), 2 Android (as DownloadBookScene.AndroidDeviceType).
    /// </summary>
    public static class DeviceType
    {
        public const int Windows = 1;
        public const int Android = 2;
    }
}
