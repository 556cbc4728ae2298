/*
 * Static registry through which the SDK reaches its platform services and managers. Initialize
 * receives the platform implementations and keeps the first non-null value of most of them. It
 * then builds dependent managers, such as the cache, configuration and friend managers, from those
 * services and finally marks HasInitialized. Other code reads everything through the static
 * properties, so it sees whatever the latest Initialize call or public setter left in the fields.
 * Initialize may run more than once: some members survive from the first call while others are
 * rebuilt or overwritten each time, as the comments inside the method describe.
 */
using Velvetra.Device.Engine.Content;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Facebook;
using Velvetra.Device.Engine.Services;
using Velvetra.Device.Engine.Criptography;
using Velvetra.Device.Engine.Hardware;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine.Notification;
using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.Localization;
using Velvetra.Device.Engine.Screen;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Friend;
using Velvetra.Device.Engine.Shared.Chat;
using Velvetra.Device.Engine.Message;

namespace Velvetra.Device.Engine
{
    public static class ManagerHelper
    {
        #region Private Fields

        //Interfaces
        private static INetworkManager _network;
        private static IBufferManager _buffer;
        private static IMicrophoneManager _microphone;
        private static IO.IFileManager _file;
        private static Serialization.ISerializationManager _serialization;
        private static Cache.CacheManager _cache;
        private static ICryptographyManager _cryptography;
        private static VelvetraIDManager _idManager;
        private static IHardwareManager _hardware;
        private static IGeolocationManager _geolocation;
        private static ConfigurationManager _configuration;
        private static INotificationManager _notification;
        private static Velvetra.Device.Engine.Localization.LocalizationManager _resource;
        private static IContentManager _content;
        private static VelvetraScoreManager _score;
        private static IFacebookLogin _facebookLogin;
        private static ScreenManager _screenManager;
        private static VelvetraADManager _adManager;
        private static VelvetraPayManager _payManager;
        private static IAudioManager _audioManager;
        private static FriendManager _friendManager;
        private static IChatManager _chatManager;
        private static IMessageManager _messageManager;
        private static PulseManager _pulseManager;
        private static BackgroundNetworkManager _backgroundNetworkManager;

        #endregion

        #region Public Propertues
        /// <summary>
        /// Set true at the end of every Initialize call, whatever was supplied; the setter is
        /// public, so callers can also change it.
        /// </summary>
        public static bool HasInitialized { get; set; }

        /// <summary>
        /// Not assigned by Initialize; it holds only what callers set directly.
        /// </summary>
        public static IComunicationNetwork Comunication { get; set; }
        public static IMicrophoneManager Microphone
        {
            get
            {
                return _microphone;
            }
        }

        public static IAudioManager Audio
        {
            get
            {
                return _audioManager;
            }
        }

        public static ScreenManager Screen
        {
            get 
            {
                return _screenManager;
            }
        }
        /// <summary>
        /// Facebook Login
        /// </summary>
        public static IFacebookLogin FacebookLogin
        {
            get
            {
                return _facebookLogin;
            }
        }

        /// <summary>
        /// VelvetraScoreManager
        /// </summary>
        public static VelvetraScoreManager VelvetraScore
        {
            get
            {
                return _score;
            }
        }

        /// <summary>
        /// ContentManager Load and Pool Objects
        /// </summary>
        public static IContentManager Content
        {
            get
            {
                return _content;
            }
            // Initialize overwrites this on every call, null included, unlike the services that
            // keep their first non-null value.
            set 
            {
                _content = value;
            }
        }

        /// <summary>
        /// LocalizationManager
        /// </summary>
        public static LocalizationManager Localization
        {
            get
            {
                return _resource;
            }
        }

        /// <summary>
        /// NotificationManager, Dialogs and Toasts
        /// </summary>
        public static INotificationManager Notification
        {
            get 
            {
                return _notification;
            }
        }

        /// <summary>
        /// Configuration Manager
        /// </summary>
        public static ConfigurationManager Configuration
        {
            get
            {
                return _configuration;
            }
        }

        /// <summary>
        /// Network Manager
        /// </summary>
        public static INetworkManager Network
        {
            get
            {
                return _network;
            }
            // Assigning a network manager here before Initialize runs makes Initialize skip its
            // network branch, so the friend and ID managers are then not created.
            set
            {
                _network = value;
            }
        }

        /// <summary>
        /// File Manager
        /// </summary>
        public static Engine.IO.IFileManager File
        {
            get
            {
                return _file;
            }
            // Replaces the field directly, unlike Initialize, which keeps the first non-null file
            // manager; the new value is used the next time Initialize builds the cache and
            // configuration managers.
            set
            {
                _file = value;
            }
        }

        /// <summary>
        /// Serialization Manager
        /// </summary>
        public static Serialization.ISerializationManager Serialization
        {
            get { return _serialization; }
        }


        /// <summary>
        /// Cache Manage
        /// </summary>
        public static Cache.CacheManager Cache
        {
            get { return _cache; }
        }

        /// <summary>
        /// Criptography Manager
        /// </summary>
        public static ICryptographyManager Cryptography
        {
            get { return _cryptography; }
        }

        /// <summary>
        /// Hardware Manager
        /// </summary>
        public static IHardwareManager Hardware
        {
            get { return _hardware; }
            // A value set here is what Initialize later reads for the device ID handed to
            // FriendManager and for deciding whether VelvetraScore is created.
            set { _hardware = value; }
        }

        /// <summary>
        /// Geolocalization Manager
        /// </summary>
        public static IGeolocationManager Geolocation
        {
            get { return _geolocation; }
        }

        public static VelvetraIDManager VelvetraID
        {
            get
            {
                return _idManager;
            }
        }

        /// <summary>
        /// VelvetraManager
        /// </summary>
        public static VelvetraPayManager VelvetraPay
        {
            get
            {
                return _payManager;
            }
        }
        public static VelvetraADManager VelvetraAd
        {
            get
            {
                return _adManager;
            }
        }


        public static FriendManager Friend
        {
            get { return _friendManager; }
            // Replaces the FriendManager that Initialize builds when the network manager first
            // arrives.
            set { _friendManager = value; }
        }

        public static IChatManager ChatManager
        {
            get { return _chatManager; }
            set { _chatManager = value; }
        }

        public static IMessageManager MessageManager
        {
            get { return _messageManager; }
        }
        public static PulseManager Pulse
        {
            get
            {
                return _pulseManager;
            }
        }
        public static BackgroundNetworkManager BackgroundNetwork { get { return _backgroundNetworkManager; } }
        #endregion        

        #region Public Methods
        /// <summary>
        /// Manager initializer for Application Start
        /// </summary>
        /// <param name="fileManager"></param>
        /// <param name="serializationManager"></param>
        /// <param name="cryptographyManager"></param>
        /// <param name="networkManager"></param>
        /// <param name="geolocationManager"></param>
        /// <param name="hardwareManager"></param>
        /// <param name="notificationManager"></param>
        /// <param name="localizationManager"></param>
        public static void Initialize(IO.IFileManager fileManager, 
                                      Serialization.ISerializationManager serializationManager, 
                                      ICryptographyManager cryptographyManager, 
                                      INetworkManager networkManager, 
                                      IGeolocationManager geolocationManager,
                                      IHardwareManager hardwareManager,
                                      INotificationManager notificationManager,
                                      LocalizationManager localizationManager,
                                      IFacebookLogin facebookLogin,
                                      IContentManager contentManager,
                                      IAudioManager audioManager,
                                      IMicrophoneManager microphoneManager, 
                                      IChatManager chatManager,
                                      IMessageManager messageManager)
        {
            // Each injected service keeps the first non-null value across calls; a null argument
            // never clears one already stored.
            if (microphoneManager != null && _microphone == null)
            {
                _microphone = microphoneManager;
            }

            if (fileManager != null && _file == null)
            {
                _file = fileManager;
            }

            if (_serialization == null && serializationManager != null)
            {
                _serialization = serializationManager;
            }

            if (cryptographyManager != null && _cryptography == null)
            {
                _cryptography = cryptographyManager;
            }

            // Rebuilt on every call that finds file, serialization and cryptography all present,
            // so a later Initialize replaces the cache with a new instance; the three are assigned
            // just above, so a single call can supply them.
            if (_file != null && _cryptography != null && _serialization != null)
            {
                _cache = new Cache.CacheManager(_file, _serialization, _cryptography);
            }

            if (hardwareManager != null && _hardware == null)
            {
                _hardware = hardwareManager;
            }

            if (_geolocation == null && geolocationManager != null)
            {
                _geolocation = geolocationManager;
            }

            if (_file != null && _cryptography != null && _serialization != null)
            {
                // Same rule as the cache: a new ConfigurationManager on each call that has all
                // three services.
                _configuration = new ConfigurationManager(_file, _cryptography, _serialization);
            }

            if (_notification == null && notificationManager != null)
            {
                _notification = notificationManager;
            }

            if (_resource == null && localizationManager != null)
            {
                _resource = localizationManager;
            }

            if (_facebookLogin == null && facebookLogin != null)
            {
                _facebookLogin = facebookLogin;
            }

            if (_network == null && networkManager != null)
            {
                _network = networkManager;
                // Runs only the first time a network manager is stored. FriendManager reads
                // _hardware.ID and _geolocation at this moment, so hardware and geolocation must
                // already be supplied in this or an earlier call. The ID manager then loads its
                // saved auth file.
                _friendManager = new FriendManager(EvritroConstants.VelvetraServicesVersion, _network, _serialization, EvritroConstants.DeviceTypeCode, EvritroConstants.ProductKey, _hardware.ID, _geolocation, EvritroConstants.ClientVersion);
                _idManager = new VelvetraIDManager();
                _idManager.LoadAuthFile();
            }

            if (_chatManager == null && chatManager != null)
            {
                _chatManager = chatManager;
            }
            if (_messageManager == null && messageManager != null)
            {
                _messageManager = messageManager;
            }

            // Content and audio are overwritten on every call, even with null.
            _content = contentManager;
            // A new score manager is made on each call that finds a hardware manager; otherwise
            // the previous one, or null, stays.
            if (_hardware != null)
            {
                _score = new VelvetraScoreManager();
            }
            // Width and height set earlier are lost, since a fresh ScreenManager replaces the old
            // one on each call.
            _screenManager = new ScreenManager();

            // Built on each call with whatever _network and _serialization hold now, which is null
            // for any not yet supplied.
            _adManager = new VelvetraADManager(EvritroConstants.VelvetraServicesVersion, _network, _serialization);
            _payManager = new VelvetraPayManager();

            _audioManager = audioManager;
            // Created once and kept across later calls.
            if (_pulseManager == null)
            {
                _pulseManager = new PulseManager();
            }

            // Tests the fileManager argument rather than _file, so it is created on the first call
            // that passes a file manager. Its constructor starts loading the saved queue at once,
            // and that load later reads the Serialization and Cryptography properties.
            if (_backgroundNetworkManager == null && fileManager != null)
            {
                _backgroundNetworkManager = new BackgroundNetworkManager(_file);
            }

            HasInitialized = true;
        }

        #endregion
    }
}
