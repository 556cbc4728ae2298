/*
 * Asks the service for the status of a pre-auth token and reports the parsed answer through
 * OnGetPreAuthTokenStatus. GetStatus POSTs product, device and client identification with the
 * token through the shared ManagerHelper.Network, after attaching handlers to its completion and
 * error events. A handler acts only on replies whose Url contains "GetPreAuthStatus"; it then
 * detaches both handlers and raises the event. On a successful code, the raw reply is encrypted
 * and saved before the profile data is parsed into a VelvetraIDInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Facebook;


namespace Velvetra.Device.Engine.Services
{
    public class GetPreAuthStatus
    {

        GetPreAuthTokenStatus _getPreAuthToken;


        public delegate void GetPreAuthTokenStatus(object sender, GetPreAuthTokenStatusArgs e);
        public event GetPreAuthTokenStatus OnGetPreAuthTokenStatus
        {
            add
            {
                _getPreAuthToken += value;
            }
            remove
            {
                _getPreAuthToken -= value;
            }
        }

        public GetPreAuthStatus() { }

        public void GetStatus(string preAuthToken)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
            parameters.Add("preAuthToken", preAuthToken);

            // Handlers go on the shared events before the request is sent, so an early reply is
            // not missed; they stay attached until a matching reply arrives.
            ManagerHelper.Network.OnGetStringCompleted += Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_OnGetStringError;

            // "{0}" in the URI template is replaced by the services version as text; for example,
            // version 3 puts "3" there.
            string url = Constants.URI_PRE_AUTH_TOKEN_STATUS.Replace("{0}", string.Empty + EvritroConstants.VelvetraServicesVersion);
            ManagerHelper.Network.GetStringAsync(url, "POST", parameters);
        }

        void Network_OnGetStringError(object sender, GetStringArgs e)
        {
            // Other requests' replies share these events; only URLs containing "GetPreAuthStatus"
            // are handled, and any other reply leaves the handlers attached.
            if (!e.Url.Contains("GetPreAuthStatus"))
            {
                return;
            }
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError; 
            if (_getPreAuthToken != null)
            {
                // Failure reaches subscribers as IdReturnCode.Error, with the response text as
                // Message.
                _getPreAuthToken(this, new GetPreAuthTokenStatusArgs { IdReturnCode = IdReturnCode.Error, Message = e.Value });
            }
        }

        void Network_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("GetPreAuthStatus"))
            {
                return;
            }
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError; 
            // Without subscribers the reply is dropped unparsed, so the auth file is not written
            // either.
            if (_getPreAuthToken == null)
            {
                return;
            }

            // The reply must deserialize to a dictionary holding IdReturnCode, Message,
            // PreAuthToken, ServicesVersion and URL, because the indexer throws for any absent
            // key; null values become empty strings.
            Dictionary<string, object> deserializedValue = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

            GetPreAuthTokenStatusArgs responseArgs = new GetPreAuthTokenStatusArgs();
            // Enum.Parse accepts either the member name or its number as text, and matches case
            // exactly.
            IdReturnCode idReturnCode = (IdReturnCode)System.Enum.Parse(typeof(IdReturnCode),deserializedValue["IdReturnCode"].ToString(),false);
            responseArgs.IdReturnCode = idReturnCode;
            string message = deserializedValue["Message"] == null ? "" : deserializedValue["Message"].ToString();
            responseArgs.Message = message;
            
            switch (idReturnCode)
            {
                case IdReturnCode.Sucess:
                    // On success the whole raw reply is encrypted and its save to "auth.evritro"
                    // is started before subscribers are notified.
                    ManagerHelper.File.SaveAsync("auth.evritro", Encoding.UTF8.GetBytes(ManagerHelper.Cryptography.EncryptString(e.Value)));
                    break;
                default:
                    break;
            }

            string preAuthToken = deserializedValue["PreAuthToken"] == null ? "" : deserializedValue["PreAuthToken"].ToString();
            responseArgs.PreAuthToken = preAuthToken;
            string serviceVersion = deserializedValue["ServicesVersion"] == null ? "" : deserializedValue["ServicesVersion"].ToString();
            responseArgs.ServicesVersion = serviceVersion;
            string url = deserializedValue["URL"] == null ? "" : deserializedValue["URL"].ToString();
            responseArgs.URL = url;

            string velvetraIDKey = string.Empty;
            // VelvetraIdKey and VelvetraIdInfo are optional; without the info object, every
            // profile field comes out empty.
            if (deserializedValue.ContainsKey("VelvetraIdKey"))
            {
                velvetraIDKey = deserializedValue["VelvetraIdKey"] == null ? "" : deserializedValue["VelvetraIdKey"].ToString();
            }
            Dictionary<string, object> velvetraIdInfo = new Dictionary<string, object>();
            if (deserializedValue.ContainsKey("VelvetraIdInfo") && deserializedValue["VelvetraIdInfo"] != null)
            {                
                // The nested object must already be a Dictionary<string, object>, as produced by
                // JsonDeserialize.
                velvetraIdInfo = (Dictionary<string, object>)deserializedValue["VelvetraIdInfo"];
            }
            responseArgs.VelvetraIdInfo = ParseVelvetraIdInfo(velvetraIDKey, velvetraIdInfo);

            _getPreAuthToken(this, responseArgs);

        }

        /// <summary>
        /// Works on a copy, so filling in missing keys with null leaves the parsed reply untouched;
        /// any missing or null field becomes an empty string, and the key comes from the separate
        /// argument, not the dictionary.
        /// </summary>
        private VelvetraIDInfo ParseVelvetraIdInfo(string velvetraIDKey, Dictionary<string, object> deserializedValue)
        {
            Dictionary<string, object> json = new Dictionary<string, object>(deserializedValue);
            foreach (string key in new[] { "Email", "Name", "UserName", "FacebookId", "BirthDate", "Gender", "Phone", "ZipCode", "Address", "AddressNumber", "Neighborhood", "State", "City", "AuthToken", "Picture" })
            {
                if (!json.ContainsKey(key))
                {
                    json[key] = null;
                }
            }
            string email = json["Email"] == null ? "" : json["Email"].ToString();
            string name = json["Name"] == null ? "" : json["Name"].ToString();
            string userName = json["UserName"] == null ? "" : json["UserName"].ToString();
            string facebookId = json["FacebookId"] == null ? "" : json["FacebookId"].ToString();
            if (json["BirthDate"] != null)
            { 
                string birthDate =  json["BirthDate"].ToString();
            }
            string gender = json["Gender"] == null ? "" : json["Gender"].ToString();
            string phone = json["Phone"] == null ? "" : json["Phone"].ToString();
            string zipCode = json["ZipCode"] == null ? "" : json["ZipCode"].ToString();
            string address = json["Address"] == null ? "" : json["Address"].ToString();
            string addressNumber = json["AddressNumber"] == null ? "" : json["AddressNumber"].ToString();
            string neighborhood = json["Neighborhood"] == null ? "" : json["Neighborhood"].ToString();
            string state = json["State"] == null ? "" : json["State"].ToString();
            string city = json["City"] == null ? "" : json["City"].ToString();
            string authToken = json["AuthToken"] == null ? "" : json["AuthToken"].ToString();
            string picture = json["Picture"] == null ? "" : json["Picture"].ToString();
            VelvetraIDInfo velvetraIDInfo = new VelvetraIDInfo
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
                Phone = phone,
                Picture = picture,
                State = state,
                UserName = userName,
                ZipCode = zipCode,
                VelvetraIDKey = velvetraIDKey,
            };
            return velvetraIDInfo;
        }
    }
    public class GetPreAuthTokenStatusArgs : EventArgs
    {
        public IdReturnCode IdReturnCode { get; set; }
        public string PreAuthToken { get; set; }
        public string AuthToken { get; set; }
        public string Message { get; set; }
        public string ServicesVersion { get; set; }
        public string URL { get; set; }

        /// <summary>
        /// A public field rather than a property; it is filled on successful parsing and stays null
        /// in error replies.
        /// </summary>
        public VelvetraIDInfo VelvetraIdInfo;

    }
}
