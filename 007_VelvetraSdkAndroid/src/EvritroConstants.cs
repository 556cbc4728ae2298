/*
 * Holds process-wide settings as static, mutable properties that services read, for example the
 * score manager, together with a device type constant and the ServicesState enum.
 */
namespace Velvetra.Device.Engine
{
    public class EvritroConstants
    {
       /// <summary>
       /// Each static property holds its type default (0, null or false) until it is assigned.
       /// </summary>
       public static int BundleVersion { get; set; }
        /// <summary>
        /// The score manager substitutes this value for {0} in its service URIs.
        /// </summary>
        public static int VelvetraServicesVersion { get; set; }
		public static int DaysToExpireCache { get; set; }
        /// <summary>
        /// ProductKey, DeviceTypeCode and ClientVersion are sent with each score submission, so
        /// they must be set before one is made.
        /// </summary>
        public static string ProductKey { get; set; }
        public static string CompanyKey { get; set; }
        public static string ClientVersion { get; set; }
        public static int DeviceTypeCode { get; set; }        
        public static string PackageFamilyName { get; set; }
        public static string TileServiceUri { get; set; }        
        public static bool UsesPushNotification { get; set; }
        public static bool ProductHasInfo { get; set; }
        public static double DefaultNetworkTimeout { get; set; }
		public static int BadQualityResponseThreshold { get; set; }

        public static class DeviceType
        {
            /// <summary>
            /// Desktop_NoTouch is the only device type code declared here.
            /// </summary>
            public const int Desktop_NoTouch = 2;
        }
    }

    public enum ServicesState{
        Default,
        Local,
        Beta,
        Fake,
        Off
    }
}
