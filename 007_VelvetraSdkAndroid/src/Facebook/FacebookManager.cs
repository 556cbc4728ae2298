/*
 * Signs a user in to the remote service with a Facebook access token and reports the outcome
 * through an event. AuthenticateFacebook builds POST form fields from the constructor's values and
 * the current geolocation. It then subscribes a handler to the shared network manager's completion
 * event and starts the request. That completion event fires for other callers' requests too, so
 * the handler ignores responses whose URL lacks "AuthenticateFacebook" and unsubscribes only on a
 * match. It then deserializes the JSON reply and raises OnAuthenticateFacebookCompleted with
 * either the error code and message or the user's identity and token fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;
using Velvetra.Device.Engine.Location;

namespace Velvetra.Device.Engine.Facebook
{
    public class FacebookManager
    {
        public delegate void AuthenticateFacebookCompleted(object sender, OnAuthenticateFacebookCompleted e);
        /// <summary>
        /// Logout handlers receive the same argument type as authentication handlers,
        /// OnAuthenticateFacebookCompleted, not OnLogoutFacebookCompleted.
        /// </summary>
        public delegate void LogoutFacebookCompleted(object sender, OnAuthenticateFacebookCompleted e);

        /// <summary>
        /// Custom accessors store subscribers in a private delegate field, so this class can test
        /// that field for null and invoke it directly from the response handler.
        /// </summary>
        public event AuthenticateFacebookCompleted OnAuthenticateFacebookCompleted
        {
            add { _authenticateFacebookCompleted += value; }
            remove { _authenticateFacebookCompleted -= value; }
        }

        public event LogoutFacebookCompleted OnLogoutFacebookCompleted
        {
            add { _logoutFacebookCompleted += value; }
            remove { _logoutFacebookCompleted -= value; }
        }

        AuthenticateFacebookCompleted _authenticateFacebookCompleted;
        LogoutFacebookCompleted _logoutFacebookCompleted;

        string _name;
        string _email;
        INetworkManager _networkManager;
        ISerializationManager _serializationManager;
        private IGeolocationManager _geolocationManager;

        int _version;
        private int _deviceTypeCode;
        string _productKey;
        string _deviceString;
        string _clientVersion;


        /// <summary>
        /// Stores the service version used to fill the URI template, the injected network,
        /// serialization and geolocation services, and the device values sent with each request;
        /// nothing is checked for null here.
        /// </summary>
        public FacebookManager(int velvetraServicesVersion, INetworkManager networkManager, ISerializationManager serializationManager, int deviceTypeCode, string productKey, string deviceString, IGeolocationManager geolocationManager,string clientVersion)
        {
            _version = velvetraServicesVersion;
            _networkManager = networkManager;
            _serializationManager = serializationManager;
            _deviceString = deviceString;
            _deviceTypeCode = deviceTypeCode;
            _geolocationManager = geolocationManager;
            _productKey = productKey;
            _clientVersion = clientVersion;
        }

        public void AuthenticateFacebook(AuthenticateFacebookRequest request)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("productKey", this._productKey);
            param.Add("accessToken", request.AuthFacebook);
            param.Add("deviceTypeCode", this._deviceTypeCode.ToString());
            param.Add("deviceString", this._deviceString);
            // Position is read without a null check, so the geolocation manager and its Position
            // must exist before this is called. Invariant culture keeps the decimal point a dot:
            // -23.5 is sent as "-23.5" even where the device culture would write "-23,5".
            param.Add("latitude", _geolocationManager.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            param.Add("longitude", _geolocationManager.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            param.Add("clientVersion", this._clientVersion);

            // Each call adds one subscription and each matching response removes one. The handler
            // is attached before the request starts, so a completion raised straight away is still
            // seen.
            _networkManager.OnGetStringCompleted += new GetStringCompleted(_networkManager_OnGetStringCompleted);
            // The version number replaces the literal "{0}" in the URI template; with a version of
            // 2, "{0}" becomes "2".
            _networkManager.GetStringAsync(Constants.URI_FACEBOOK_AUTHENTICATE.Replace("{0}", this._version.ToString()), "POST", param);
        }

        void _networkManager_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            // Responses for other endpoints are skipped here and leave this subscription in place
            // for the reply that does match.
            if (!e.Url.Contains("AuthenticateFacebook"))
            {
                return;
            }
            // A new delegate for the same instance and method compares equal to the one added
            // earlier, so this removes that subscription.
            _networkManager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_OnGetStringCompleted);

            // With no subscriber the reply is dropped unparsed, although the network subscription
            // is already gone.
            if (_authenticateFacebookCompleted != null)
            {
                var ret = (Dictionary<string, object>)_serializationManager.JsonDeserialize(e.Value);
                // The value is parsed as an enum name or number, ignoring case; a missing
                // "IdReturnCode" key or an unknown value throws.
                var returnCode = (IdReturnCode)Enum.Parse(typeof(IdReturnCode), ret["IdReturnCode"].ToString(), true);

                // The dictionary indexer throws if "Message" is absent; only a present null value
                // becomes an empty string. Every field read below the same way follows this rule.
                var message = ret["Message"] == null ? "" : ret["Message"].ToString();
                // Any code other than Sucess reports only Message and IdReturnCode and ends
                // handling here.
                if (returnCode != IdReturnCode.Sucess)
                {
                    _authenticateFacebookCompleted(null, new OnAuthenticateFacebookCompleted()
                    {
                        Message = message,
                        IdReturnCode = returnCode
                    });

                    return;
                }

                var velvetraIdKey = ret["VelvetraIdKey"] == null ? "" : ret["VelvetraIdKey"].ToString();
                // ToString is called on this value directly, so it must be present and non-null.
                // Convert.ToBoolean then accepts "True" or "False" in any case and throws
                // FormatException on anything else.
                var isProductRequiredPassword =Convert.ToBoolean(ret["ProductRequirePassword"].ToString());

                Services.AuthenticateEmailResponseArgs responseVelvetra = new Services.AuthenticateEmailResponseArgs()
                {
                    IdReturnCode = (int)returnCode,  
                    Message = message,
                    VelvetraIdKey = velvetraIdKey,
                    AuthExpiration = DateTime.MinValue ,
                    IsProductRequiredPassword = isProductRequiredPassword
                };

                switch (returnCode)
                {
                    case IdReturnCode.Sucess:
                        // On success the user record is a nested JSON object that must deserialize
                        // to another Dictionary<string, object>; otherwise the cast throws.
                        Dictionary<string, object> velvetraInfo = (Dictionary<string, object>)(ret["VelvetraIdInfo"]);
                        var email = velvetraInfo["Email"] == null ? "" : velvetraInfo["Email"].ToString();
                        var name = velvetraInfo["Name"] == null ? "" : velvetraInfo["Name"].ToString();
                        var userName = velvetraInfo["UserName"] == null ? "" : velvetraInfo["UserName"].ToString();
                        var facebookId = velvetraInfo["FacebookId"] == null ? "" : velvetraInfo["FacebookId"].ToString();
                          

                        if (velvetraInfo["BirthDate"] != null)
                        {
                            velvetraInfo["BirthDate"].ToString();
                        }

                        var gender = velvetraInfo["Gender"] == null ? "" : velvetraInfo["Gender"].ToString();
                        var phone = velvetraInfo["Phone"] == null ? "" : velvetraInfo["Phone"].ToString();
                        var zipCode = velvetraInfo["ZipCode"] == null ? "" : velvetraInfo["ZipCode"].ToString();
                        var address = velvetraInfo["Address"] == null ? "" : velvetraInfo["Address"].ToString();
                        var addressNumber = velvetraInfo["AddressNumber"] == null ? "" : velvetraInfo["AddressNumber"].ToString();
                        var neighborhood = velvetraInfo["Neighborhood"] == null ? "" : velvetraInfo["Neighborhood"].ToString();
                        var state = velvetraInfo["State"] == null ? "" : velvetraInfo["State"].ToString();
                        var city = velvetraInfo["City"] == null ? "" : velvetraInfo["City"].ToString();
                        var authToken = velvetraInfo["AuthToken"] == null ? "" : velvetraInfo["AuthToken"].ToString();
                        var picture = velvetraInfo["Picture"] == null ? "" : velvetraInfo["Picture"].ToString();

                        responseVelvetra.VelvetraIDInfo = new Services.VelvetraIDInfo()
                        {
                            Address = address,
                            AddressNumber = addressNumber,
                            AuthToken = authToken,
                            City = city,
                            Email = email,
                            FacebookId = facebookId,
                            Gender = gender,
                            Name = name,
                            Neighborhood = neighborhood,
                            Phone =phone,
                            State =state,
                            UserName =userName,
                            ZipCode = zipCode
                        };


                        // The success event carries identity, token, picture and key fields but
                        // leaves Message and IdReturnCode at their defaults.
                        _authenticateFacebookCompleted(null, new OnAuthenticateFacebookCompleted()
                        {
                            Email = email,
                            UserName = userName,
                            AuthToken = authToken,
                            FacebookID = facebookId,
                            Picture = picture,
                            VelvetraIdKey = velvetraIdKey
                        });
                        break;
                    case IdReturnCode.InvalidParameter:
                    case IdReturnCode.InvalidProductGuid:
                    case IdReturnCode.ProductNotFound:
                    case IdReturnCode.UserLocked:
                    case IdReturnCode.WrongPassord:
                    case IdReturnCode.EmailNotFound:
                    case IdReturnCode.VelvetraIdNotFound:
                    case IdReturnCode.UserNameExists:
                    case IdReturnCode.EmailExists:
                    case IdReturnCode.AuthExpired:
                    case IdReturnCode.FacebookNeedReuth:
                        
                        _authenticateFacebookCompleted(null, new OnAuthenticateFacebookCompleted()
                        {
                        });
                        break;
                }
            }
        }
    }
    public class LoginCompletedArgs : EventArgs
    {
        public string User { get; set; }
        public string AuthToken { get; set; }
        public string Email { get; set; }
        public string Picture { get; set; }
        public string VelvetraIDKey { get; set; }
        public string Message { get; set; }
        public IdReturnCode IdReturnCode { get; set; }
    }

    /// <summary>
    /// Which fields are filled depends on the branch that raised it: Message and IdReturnCode on
    /// failure, or the identity and token fields on success.
    /// </summary>
    public class OnAuthenticateFacebookCompleted : EventArgs
    {
        public string Email { get; set; }
        public string UserName { get; set; }
        public string Picture { get; set; }
        public string FacebookID { get; set; }
        public string AuthToken { get; set; }
        public string VelvetraIdKey { get; set; }
        public string Message { get; set; }
        public IdReturnCode IdReturnCode { get; set; }
    }

    public class OnLogoutFacebookCompleted : EventArgs
    {
        public bool Sucess { get; set; }

    }
}
