/*
 * Builds every service address from a base read from an environment variable on each access, so
 * changing the variable changes all later addresses. The versioned paths keep a {0} slot for
 * string.Format, while the pulse address has none. The class also holds a settable static service
 * state, a fixed GUID and a file name.
 */
using System;

namespace Velvetra.Device.Engine
{
    /// <summary>
    /// Addresses of the Velvetra services. The base address is a setting of the machine:
    /// the environment variable VELVETRA_SERVICES_URL (for example the address of the services stand-in).
    /// {0} is replaced by the caller with EvritroConstants.VelvetraServicesVersion.
    /// </summary>
    public static class Constants
    {
        public const string ServicesAddressVariable = "VELVETRA_SERVICES_URL";

        /// <summary>
        /// Static and settable from anywhere; one value is shared by all callers.
        /// </summary>
        public static ServicesState Service_State { get; set; }

        public const string GUID = "5d1f0c2b-7e4a-4c39-9b8e-2a6f3d91c047";
        public const string BackgroundNetworkFile = "background.evritro";

        public static string ServicesAddress
        {
            get { return (Environment.GetEnvironmentVariable(ServicesAddressVariable) ?? string.Empty).TrimEnd('/'); }
        }

        /// <summary>
        /// These are properties, not constants, because the base is read again each time one is
        /// used.
        /// </summary>
        public static string URI_ID_AUTHENTICATE { get { return ServicesAddress + "/v{0}/ID/Authenticate"; } }
        public static string URI_ID_REAUTH { get { return ServicesAddress + "/v{0}/ID/ReAuthenticate"; } }
        public static string URI_ID_AUTHENTICATE_BROKER { get { return ServicesAddress + "/v{0}/ID/AuthenticateBroker"; } }
        public static string URI_ID_CREATE_SIMPLE { get { return ServicesAddress + "/v{0}/ID/CreateSimpleVelvetraID"; } }
        public static string URI_ID_UPDATE_USERNAME { get { return ServicesAddress + "/v{0}/ID/UpdateUsername"; } }
        public static string URI_ID_RESET_PASSWORD { get { return ServicesAddress + "/v{0}/ID/ResetPassword"; } }
        public static string URI_FEEDBACK_SEND { get { return ServicesAddress + "/v{0}/ID/SubmitFeedback"; } }
        public static string URI_PRODUCT_USAGELOG { get { return ServicesAddress + "/v{0}/ID/ReportProductUsage"; } }
        public static string URI_PRE_AUTH_TOKEN { get { return ServicesAddress + "/v{0}/ID/GetPreAuthToken"; } }
        public static string URI_PRE_AUTH_TOKEN_STATUS { get { return ServicesAddress + "/v{0}/ID/GetPreAuthStatus"; } }
        public static string URI_FACEBOOK_AUTHENTICATE { get { return ServicesAddress + "/v{0}/Facebook/AuthenticateFacebook"; } }
        public static string URI_FRIEND_LIST { get { return ServicesAddress + "/v{0}/Friend/GetFriendList"; } }
        public static string URI_COMBININED_FRIEND_LIST { get { return ServicesAddress + "/v{0}/Friend/GetCombinedFriendList"; } }
        public static string URI_SCORE_SUBMIT { get { return ServicesAddress + "/v{0}/Score/SubmitScore"; } }
        public static string URI_SCORE_RETRIEVE { get { return ServicesAddress + "/v{0}/Score/RetrieveScore"; } }
        public static string URI_AD_RETRIEVE { get { return ServicesAddress + "/v{0}/Ad/RetrieveAd"; } }
        public static string URI_PAY_CREATE_ORDER { get { return ServicesAddress + "/v{0}/Pay/CreateOrder"; } }
        public static string URI_PAY_CONFIRM_ORDER { get { return ServicesAddress + "/v{0}/Pay/ConfirmOrder"; } }
        public static string URI_BOOK_SHELF { get { return ServicesAddress + "/v{0}/Book/GetShelf"; } }
        public static string URI_BOOK_BOOK { get { return ServicesAddress + "/v{0}/Book/GetBook"; } }
        /// <summary>
        /// This path has no {0}, so formatting it with a version leaves it unchanged.
        /// </summary>
        public static string UriSavePulses { get { return ServicesAddress + "/Pulse/SavePulses"; } }
    }
}
