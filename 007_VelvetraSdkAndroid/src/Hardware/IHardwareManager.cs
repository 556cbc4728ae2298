using System.Net.NetworkInformation;
using Velvetra.Device.Engine.Services;

namespace Velvetra.Device.Engine.Hardware
{
    public enum DeviceOrientation{
        None,
        LandScape,
        Portrait,
		LandScape_Left,
		LandScape_Right,
		Auto
    }

    /// <summary>
    /// Represents a hardware manager capable of login with native accounts
    /// </summary>
    public interface IHardwareManager
    {
        /// <summary>
        /// Both login methods return void, so their outcome is reported only through these events.
        /// </summary>
        event LoginWithNativeAccountCompleted OnLoginWithNativeAccountCompleted;
        event LoginWithBrokerCompleted OnLoginWithBrokerCompleted;
        DeviceOrientation CurrentOrientation{ get; set; }
        string ID { get; set; }
        bool IsTablet { get; }
        string DeviceLanguage { get; }
        void CloseApplication();
        void OpenUriInBrowser(string uri);
        void OpenStore(string uri);
        int DeviceBatteryPercentage { get; }
        string DeviceSystemVersion { get; }

        /// <summary>
        /// Login a user with the native account authenticator
        /// </summary>
        /// <param name="scope">enumeration of options. E.g: email,public_profile,user_friends </param>
        void LoginWithNativeAccount(string scope);

        /// <summary>
        /// Authenticate the user using a VelvetraID provider
        /// </summary>
        /// <param name="provider"></param>
        void LoginWithBroker(VelvetraIDProvider provider);
         /// <summary>
        /// Register the SKUs of the In-App purchases
        /// </summary>
        /// <param name="productIDs">The SKUs o the products separated by comma without any blank space or line break</param>
        void InitializeInAppPurchases(string productIDs);

        /// <summary>
        /// Takes no SKUs; the only SKU list this interface receives is the one passed to
        /// InitializeInAppPurchases.
        /// </summary>
        void RequestProductInfo();

        /// <summary>
        /// The duration is given in milliseconds.
        /// </summary>
        void StartVibrate(long milliseconds);

        /// <summary>
        /// ILoginBroker declares its own RequestPayment, InitializeInAppPurchases and
        /// RequestProductInfo alongside the ones here.
        /// </summary>
        ILoginBroker Broker { get; set; }

        void RequestPayment(string productID);
     }

    /// <summary>
    /// Represents a native login with some platform or broker, like Facebook, Twitter, and others
    /// </summary>
    public interface ILoginBroker
    {
        /// <summary>
        /// Completion carries FacebookLoginArgs, unlike the NativeLoginCompletedArgs of the
        /// manager's own login events.
        /// </summary>
        event LoginWithFacebookCompleted OnLoginWithFacebookCompleted;
        void LoginWithFacebook(string scope);
        void RequestPayment(string productID);

        void InitializeInAppPurchases(string productIDs);

        void RequestProductInfo();
    }
}
