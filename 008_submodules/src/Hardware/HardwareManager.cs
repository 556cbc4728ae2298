/*
 * Provides the Unity device-hardware service. Device facts come from Unity's SystemInfo and
 * Application, and URL, quit and vibration requests go to those Unity calls. Login and in-app
 * purchase requests are forwarded to an injected login broker. Broker login is event-driven:
 * LoginWithBroker subscribes a one-shot handler on the broker and starts the broker's login. When
 * the broker reports back, the handler unsubscribes itself and raises OnLoginWithBrokerCompleted
 * with the access token. The purchase methods go through the Broker property, so a broker must be
 * supplied through the constructor or that property before they are called.
 */
namespace Velvetra.Device.Engine.Unity.Hardware {
    using System;
    using Velvetra.Device.Engine.Hardware;
    using Velvetra.Device.Engine.Services;
    using UnityEngine;

    public class HardwareManager : IHardwareManager {
        
        public Velvetra.Device.Engine.Hardware.DeviceOrientation CurrentOrientation {get; set;}
        
        public string ID {
            get { return SystemInfo.deviceUniqueIdentifier; }
            set {
                this._deviceString = value;
            }
        }

        /// <summary>
        /// Compares the name of Unity's SystemLanguage value. Only "Portuguese" maps to "pt-BR",
        /// and every other language, including Unknown, falls back to "en-US".
        /// </summary>
        public string DeviceLanguage {
            get {
                if(Application.systemLanguage.ToString().Equals("Portuguese")){
                    return "pt-BR";
                }
                else {
                    return "en-US";
                }
            }
        }

        public int DeviceBatteryPercentage {
            get{ return 0; }
        }

        public string DeviceSystemVersion {
            get {
                return SystemInfo.deviceName;
            }
        }

        private string _deviceString = "";
                
        ILoginBroker _broker;
        /// <summary>
        /// The broker may be null here. LoginWithBroker checks for that, but the purchase methods
        /// call the broker without a check.
        /// </summary>
        public HardwareManager(ILoginBroker broker) {
            this._broker = broker;
        }

        public void OpenUriInBrowser(string uri) {
            Application.OpenURL(uri);
        }
        
        public void LoginWithNativeAccount() {
            throw new NotSupportedException();
        }

        public void LoginWithNativeAccount(string scope) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only provider type code 1 is handled, and other codes return without raising any event.
        /// The completion handler is added on each call and removed each time it fires.
        /// </summary>
        public void LoginWithBroker (VelvetraIDProvider provider) {
            if(provider.AuthProviderTypeCode == 1){
                if(this._broker != null){
                    this._broker.OnLoginWithFacebookCompleted += _broker_OnLoginWithFacebookCompleted;
                    this._broker.LoginWithFacebook(provider.Scope);
                }
            }
        }

        public void StartVibrate(long milliseconds) {
            Handheld.Vibrate();
        }

        /// <summary>
        /// Unsubscribing first makes each subscription fire once. LoginOK is reported as true, and
        /// the token is copied from the broker's arguments.
        /// </summary>
        private void _broker_OnLoginWithFacebookCompleted (object sender, FacebookLoginArgs e) {
            this._broker.OnLoginWithFacebookCompleted -= _broker_OnLoginWithFacebookCompleted;
            
            if(this._loginBrokerCompleted != null){
                this._loginBrokerCompleted(this, new NativeLoginCompletedArgs() {
                    LoginOK = true,
                    AccessToken = e.AccessToken
                });
            }
        }

        /// <summary>
        /// Backing delegates for the two events declared in the IHardwareManager region. Keeping
        /// them as fields lets this class invoke them directly.
        /// </summary>
        private LoginWithBrokerCompleted _loginBrokerCompleted;
        private LoginWithNativeAccountCompleted _loginNativeCompleted;

        public bool IsTablet {
            get{ return true; }
        }


        public ILoginBroker Broker {
            get {
                return this._broker;
            }
            set {
                this._broker = value;
            }
        }

        public void OpenStore(string uri) {
            Application.OpenURL(uri);
        }

        public void CloseApplication () {
            Application.Quit ();
        }

        /// <summary>
        /// This method and the two after it dereference Broker without a null check, so they throw
        /// if no broker was set.
        /// </summary>
        public void InitializeInAppPurchases(string productIDs) {
            Broker.InitializeInAppPurchases (productIDs);
        }

        public void RequestPayment(string productID) {
            Broker.RequestPayment (productID);
        }

        public void RequestProductInfo() {
            Broker.RequestProductInfo ();
        }

        #region IHardwareManager implementation

        /// <summary>
        /// Explicit accessors route subscriptions into the private delegate fields declared above.
        /// </summary>
        public event LoginWithNativeAccountCompleted OnLoginWithNativeAccountCompleted {
            add {
                this._loginNativeCompleted += value;
            }
            remove {
                this._loginNativeCompleted -= value;
            }
        }

        public event LoginWithBrokerCompleted OnLoginWithBrokerCompleted {
            add {
                this._loginBrokerCompleted += value;
            }
            remove {
                this._loginBrokerCompleted -= value;
            }
        }

        #endregion
    }
}
