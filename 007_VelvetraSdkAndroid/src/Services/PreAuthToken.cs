/*
 * Asks the Velvetra service for a pre-authentication token and reports the answer through
 * OnGetPreAuthTokenCompleted. GetPreAuthToken subscribes two handlers to the shared
 * ManagerHelper.Network events and posts the product, device and client fields. That network
 * object raises its events for every request, so each handler ignores replies whose URL lacks
 * "GetPreAuthToken". The first matching reply or error unsubscribes both handlers. A success reply
 * is unpacked into PreAuthTokenArgs with token, services version and URL; any other outcome
 * carries only a code and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Device.Engine.Facebook;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Device.Engine.Services
{
    public class PreAuthToken
    {
        #region Events

        /// <summary>
        /// Backed by a private delegate field so the network handlers can test it for null and
        /// invoke it directly.
        /// </summary>
        public event GetPreAuth OnGetPreAuthTokenCompleted
        {
            add { _getPreAuthToken += value; }
            remove { _getPreAuthToken -= value; }
        }

        #endregion
        


        #region Delegates

        public delegate void GetPreAuth(object sender, PreAuthTokenArgs e);

        #endregion

        private GetPreAuth _getPreAuthToken;


        /// <summary>
        /// Create an instance of the Preauth object.
        /// </summary>
        public PreAuthToken()
        {

        }

        /// <summary>
        /// Call this method to get the Preauth token.
        /// </summary>
        public void GetPreAuthToken()
        {
            // attach to network events.
            ManagerHelper.Network.OnGetStringCompleted += Network_OnGetStringCompleted;
            // Both handlers are attached before the request is sent, because the outcome may
            // arrive on either event.
            ManagerHelper.Network.OnGetStringError += Network_OnGetStringError;

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
           
            // The services version is substituted for the "{0}" placeholder; with version 3 the
            // template's {0} becomes 3.
            string url = Constants.URI_PRE_AUTH_TOKEN.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString());
            ManagerHelper.Network.GetStringAsync(url, "POST", parameters);
        }

        //event handler
        void Network_OnGetStringError(object sender, GetStringArgs e)
        {
            // The shared network object reports every request's error, so only errors for the
            // pre-auth URL are handled here.
            if (!e.Url.Contains("GetPreAuthToken"))
            {
                return;
            }

            // dettach from network events.
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError;
            if (_getPreAuthToken != null)
            {
                // The network's error text becomes Message with code Error; the token, services
                // and URL fields stay null.
                _getPreAuthToken(this, new PreAuthTokenArgs { IdReturnCode = IdReturnCode.Error, Message = e.Value });
            }
        }

        //event handler
        void Network_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("GetPreAuthToken"))
            {
                return;
            }

            // dettach from network events.
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError;

            // The handlers are already detached at this point, so with no subscriber the reply is
            // dropped without being parsed.
            if (_getPreAuthToken == null)
            {
                return;
            }

            // The deserializer yields a string-keyed dictionary, and the indexers below expect the
            // keys IdReturnCode and Message to be present.
            Dictionary<string, object> json = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);
            
            PreAuthTokenArgs args = new PreAuthTokenArgs();
            // Enum.Parse with ignoreCase false matches an IdReturnCode name exactly or a numeric
            // string, so a JSON 0 read through ToString parses by value.
            IdReturnCode code = (IdReturnCode)Enum.Parse(typeof(IdReturnCode), json["IdReturnCode"].ToString(), false);
            args.IdReturnCode = code;
            // A JSON null Message becomes an empty string rather than null.
            args.Message = json["Message"] == null ? "" : json["Message"].ToString();
            switch (code)
            {
                // Only on success are the token fields copied, with ServicesVersion going to
                // Services and URL going to ULR.
                case IdReturnCode.Sucess:
                    args.PreAuthToken = json["PreAuthToken"] == null ? "" : json["PreAuthToken"].ToString();
                    args.Services = json["ServicesVersion"] == null ? "" : json["ServicesVersion"].ToString();
                    args.ULR = json["URL"] == null ? "" : json["URL"].ToString();
                    break;
                default:
                    // Non-success codes raise the event at once with only the code and message,
                    // leaving the token fields null.
                    _getPreAuthToken(this, args);
                    return;
            }

            // invoke the event for the initializer
            _getPreAuthToken(this, args);
        }
    }

    /// <summary>
    /// PreAuthToken, Services and ULR are filled only when IdReturnCode is Sucess; otherwise they
    /// are null.
    /// </summary>
    public class PreAuthTokenArgs : EventArgs
    {
        public IdReturnCode IdReturnCode { get; set; }

        public string Message { get; set; }

        public string ULR { get; set; }

        public string Services { get; set; }

        public string PreAuthToken { get; set; }
    }
}
