/*
 * Boots the app's device services when Unity wakes this component, after making sure the required
 * constants are set. Awake runs the constant hook, then the check, then builds the managers and
 * hands them to ManagerHelper. It subscribes to the configuration load before starting it; when
 * the load completes, the handler updates launch counters and a device GUID and saves them.
 * Store-specific work such as Facebook login and in-app purchases is left to subclasses as empty
 * virtual methods. The login event keeps its handlers in a protected field so that subclasses can
 * raise it.
 */
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Content;
using Velvetra.Device.Engine.Criptography;
using Velvetra.Device.Engine.Hardware;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Localization;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;
using Velvetra.Device.Engine.Unity.Audio;
using Velvetra.Device.Engine.Unity.Content;
using Velvetra.Device.Engine.Unity.Hardware;
using Velvetra.Device.Engine.Unity.Location;
using Velvetra.Device.Engine.Unity.Chat;
using Velvetra.Device.Engine.Unity.Cryptography;
using Velvetra.Device.Engine.Unity.Facebook;
using Velvetra.Device.Engine.Unity.IO;
using Velvetra.Device.Engine.Unity.Network;
using Velvetra.Device.Engine.Unity.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;
using Velvetra.Device.Engine.Notification;
using Velvetra.Device.Engine.Facebook;
using Velvetra.Device.Engine.Configuration;

namespace Velvetra.App.Engine.Unity
{
    public class EvritroMonoBehaviour : MonoBehaviour, ILoginBroker
    {
        /// <summary>
        /// Backing delegate for OnLoginWithFacebookCompleted, kept protected so that subclasses can
        /// invoke it; it stays null until a handler is added.
        /// </summary>
        protected LoginWithFacebookCompleted _loginCompleted;

        /// <summary>
        /// The order matters: constants must be assigned before they are checked, and checked
        /// before the managers read them.
        /// </summary>
        public void Awake()
        {
            SetConstants();
            CheckConstants();
            InitializeDeviceManager();
        }

        /// <summary>
        /// Gathers every missing constant into one message, so a single exception reports them all;
        /// the messages are joined with no separator.
        /// </summary>
        public void CheckConstants()
        {
            string exceptionMessage = string.Empty;

            if (string.IsNullOrEmpty(EvritroConstants.ProductKey))
                exceptionMessage += "ProductKey is a required constant to use a EvritroPage. Set it on Constants static class.";
            if (string.IsNullOrEmpty(EvritroConstants.ClientVersion))
                exceptionMessage += "ClientVersion is a required constant to use a EvritroPage. Set it on Constants static class.";
            if (EvritroConstants.DeviceTypeCode == 0)
                exceptionMessage += "DeviceTypeCode is a required constant to use a EvritroPage. Set it on Constants static class.";
            if (EvritroConstants.VelvetraServicesVersion == 0)
                exceptionMessage += "VelvetraServicesVersion is a required constant to use a EvritroPage. Set it on Constants static class.";

            if (!string.IsNullOrEmpty(exceptionMessage))
                throw new Exception(exceptionMessage);
        }

        /// <summary>
        /// Empty hook that a subclass overrides to fill EvritroConstants before CheckConstants
        /// runs.
        /// </summary>
        public virtual void SetConstants()
        {
        }

        private void InitializeDeviceManager()
        {
            LocalizationManager loc_man = new LocalizationManager();
            ContentManager cnt_man = new ContentManager(this);
            AudioManager aud_man = new AudioManager();
            GeolocationManager geo_man = new GeolocationManager(false);
            // The audio manager is given the same content manager that is registered with
            // ManagerHelper.
            aud_man.SetContentManager(cnt_man);
            NetworkManager net_man = new NetworkManager();
            SerializationManager ser_man = new SerializationManager();
            HardwareManager hw_man = new HardwareManager(this);
            
            // The same network and serialization managers, and the hardware ID, are shared by the
            // file manager, the Facebook login and ManagerHelper.
            ManagerHelper.Initialize(new FileManager(hw_man.ID, this, EvritroConstants.DeviceTypeCode), ser_man, new CryptographyManager(),
                                     net_man, geo_man,
                                     hw_man, null, loc_man,
                                     new FacebookLogin(null, EvritroConstants.VelvetraServicesVersion, net_man, ser_man, EvritroConstants.DeviceTypeCode, EvritroConstants.ProductKey, hw_man.ID, geo_man, EvritroConstants.ClientVersion), cnt_man,
                                     aud_man, new MicrophoneManager(), new ChatManager(), null);
            ManagerHelper.VelvetraScore.NetworkManager = net_man;

            // The handler is attached before LoadFromFile, so the event is not missed if the load
            // completes during that call.
            ManagerHelper.Configuration.OnLoadCompleted += new ConfigurationManager.LoadCompleted(Configuration_OnLoadCompleted);
            ManagerHelper.Configuration.LoadFromFile();

            if (EvritroConstants.DeviceTypeCode == DeviceType.Windows)
                Application.ExternalCall("RequestHostCallback", "Initialize", EvritroConstants.ClientVersion);
        }

        void Configuration_OnLoadCompleted(object sender, EventArgs e)
        {
            // Detaching here means the handler runs only once, even if the configuration loads
            // again later.
            ManagerHelper.Configuration.OnLoadCompleted -= Configuration_OnLoadCompleted;
            if (EvritroConstants.DeviceTypeCode != DeviceType.Android)
                CheckUse();
        }

        private void CheckUse()
        {
            // A missing TOTALUSES counts as 0, so the first launch stores 1; a stored value that
            // is not numeric makes Convert.ToInt32 throw.
            int TotalUses = (ManagerHelper.Configuration.GetValue("TOTALUSES") != null ? Convert.ToInt32(ManagerHelper.Configuration.GetValue("TOTALUSES").Value) : 0);
            TotalUses = TotalUses + 1;
            bool AlreadyReviewed = ManagerHelper.Configuration.GetValue("ALREADYREVIEWED") != null;
            // A new GUID is generated only when none is stored; once it is saved, later launches
            // reuse it.
            string device_guid = ManagerHelper.Configuration.GetValue("DEVICEGUID") != null ? ManagerHelper.Configuration.GetValue("DEVICEGUID").Value : Guid.NewGuid().ToString();
            int Uses = (ManagerHelper.Configuration.GetValue("USES") != null ? Convert.ToInt32(ManagerHelper.Configuration.GetValue("USES").Value) : 0);
            Uses++;
            // USES cycles through 0 to 4: a stored 4 becomes 5, which is reset to 0.
            if (Uses == 5)
                Uses = 0;

            ManagerHelper.Configuration.AddValue("USES", Uses.ToString());
            ManagerHelper.Configuration.AddValue("TOTALUSES", TotalUses.ToString());
            ManagerHelper.Configuration.AddValue("DEVICEGUID", device_guid);

            ManagerHelper.Configuration.SaveToFile();
        }

        /// <summary>
        /// Empty hook for a subclass to start a Facebook login; it would report the result through
        /// _loginCompleted.
        /// </summary>
        public virtual void LoginWithFacebook(string scope)
        {
        }

        public virtual void RequestPayment(string productID)
        {
        }

        public virtual void InitializeInAppPurchases(string productIDs)
        {
        }

        public virtual void RequestProductInfo()
        {
        }

        /// <summary>
        /// Explicit add and remove accessors keep handlers in _loginCompleted rather than in a
        /// compiler-generated field.
        /// </summary>
        public event LoginWithFacebookCompleted OnLoginWithFacebookCompleted
        {
            add { _loginCompleted = (LoginWithFacebookCompleted)Delegate.Combine(_loginCompleted, value); }
            remove { _loginCompleted = (LoginWithFacebookCompleted)Delegate.Remove(_loginCompleted, value); }
        }
    }
}
