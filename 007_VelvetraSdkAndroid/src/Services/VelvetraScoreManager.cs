/*
 * Submits and retrieves scores by building parameter dictionaries, posting them through a shared
 * INetworkManager and turning the JSON replies into event arguments. Each request subscribes its
 * own pair of completion and error handlers to the network manager's events just before sending.
 * Those handlers ignore responses whose URL lacks "SubmitScore" or "RetrieveScore" and unsubscribe
 * themselves when a matching response arrives. NetworkManager must be set before either request is
 * made, and results reach callers only through the four public events, each backed by a private
 * delegate field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Services
{    
    public class VelvetraScoreManager
    {
        /// <summary>
        /// Each delegate type receives the manager as sender, and the completion and error
        /// delegates of one operation share the same args type.
        /// </summary>
        public delegate void SubmitScoreCompleted(object sender, SubmitScoreArgs e);
        public delegate void SubmitScoreError(object sender, SubmitScoreArgs e);

        public delegate void RetrieveScoreCompleted(object sender, RetrieveScoreArgs e);
        public delegate void RetrieveScoreError(object sender, RetrieveScoreArgs e);

        /// <summary>
        /// The shared network manager whose string events carry every response. It is set through
        /// NetworkManager.
        /// </summary>
        private INetworkManager _manager;
        private ISerializationManager _serializationManager;
        private int _version;
        private int _deviceTypeCode;
        private string _productKey;
        private string _deviceString;
        private string _clientVersion;
        private IGeolocationManager _geolocationManager;
        /// <summary>
        /// Backing delegates for the public events. Each is null while nothing is attached, which
        /// is why every raise checks it for null first.
        /// </summary>
        private SubmitScoreCompleted _submitScoreCompleted;
        private SubmitScoreError _submitScoreError;
        private RetrieveScoreCompleted _retrieveScoreCompleted;
        private RetrieveScoreError _retrieveScoreError;

        /// <summary>
        /// The explicit accessors add to and remove from the private delegate, so the class can
        /// test and invoke that delegate directly.
        /// </summary>
        public event SubmitScoreCompleted OnSubmitScoreCompleted
        {
            add { _submitScoreCompleted += value; }
            remove { _submitScoreCompleted -= value; }
        }

        public event SubmitScoreError OnSubmitScoreError
        {
            add { _submitScoreError += value; }
            remove { _submitScoreError -= value; }
        }

        public event RetrieveScoreCompleted OnRetrieveScoreCompleted
        {
            add { _retrieveScoreCompleted += value; }
            remove { _retrieveScoreCompleted -= value; }
        }

        public event RetrieveScoreError OnRetrieveScoreError
        {
            add { _retrieveScoreError += value; }
            remove { _retrieveScoreError -= value; }
        }

        /// <summary>
        /// Must be assigned before SubmitScoreAsync or RetrieveScoreAsync, because both dereference
        /// it without a null check.
        /// </summary>
        public INetworkManager NetworkManager
        {
            get { return _manager; }
            set { _manager = value; }
        }

        /// <summary>
        /// Subscribes the submit handlers before sending, so the reply cannot arrive before they
        /// are attached. Each call adds one more pair, and each matching response removes one pair.
        /// </summary>
        public void SubmitScoreAsync(SubmitScoreRequest request)
        {
            _manager.OnGetStringCompleted += new GetStringCompleted(_networkManager_SubmitScore_OnGetStringCompleted); 
            _manager.OnGetStringError += new GetStringError(_networkManager_SubmitScore_OnGetStringError); 
            var parameters = new Dictionary<string, string>();
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("velvetraIdKey", request.VelvetraID);
            parameters.Add("authToken", request.AuthToken);
            parameters.Add("score", request.Score.ToString());
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());            
            // The device string is the hardware ID, and the coordinates come from the geolocation
            // manager's Position, so both must be available when a score is submitted.
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            // The invariant culture keeps a decimal point whatever the device locale, so 48.85 is
            // sent as "48.85" rather than "48,85".
            parameters.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);

            // Replace swaps every {0} in URI_SCORE_SUBMIT for the services version. With version
            // 3, for example, each {0} becomes 3. The resulting URL must still contain
            // "SubmitScore" for the handlers to accept the reply.
            _manager.GetStringAsync(Constants.URI_SCORE_SUBMIT.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()),
                                    "POST",
                                    parameters);
        }

        /// <summary>
        /// Forwards the response body as the error message. ScoreReturnCode stays 0 and Items stays
        /// empty.
        /// </summary>
        void _networkManager_SubmitScore_OnGetStringError(object sender, GetStringArgs e)
        {
            // string.Contains is case-sensitive here, so the URL must contain "SubmitScore" with
            // exactly this casing.
            if (!e.Url.Contains("SubmitScore"))
                return;
            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match.
            _manager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_SubmitScore_OnGetStringCompleted);
            _manager.OnGetStringError -= new GetStringError(_networkManager_SubmitScore_OnGetStringError); 
            if (_submitScoreError != null)
            {
                _submitScoreError.Invoke(this, new SubmitScoreArgs() {Message = e.Value});
            }
        }

        /// <summary>
        /// Sends only the product key and the requested player's id key. The retrieve handlers
        /// subscribed just before this will catch the reply.
        /// </summary>
        public void RetrieveScoreAsync(RetrieveScoreRequest request)
        {
            _manager.OnGetStringCompleted += new GetStringCompleted(_networkManager_retrieveScore_OnGetStringCompleted);
            _manager.OnGetStringError += new GetStringError(_networkManager_retrieveScore_OnGetStringError);
            var parameters = new Dictionary<string, string>();
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("velvetraIdKey", request.VelvetraIDKey);

            // Uses URI_SCORE_RETRIEVE with the same {0} substitution. The URL must contain
            // "RetrieveScore" for the handlers to accept the reply.
            _manager.GetStringAsync(Constants.URI_SCORE_RETRIEVE.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()),
                                                          "POST",
                                                          parameters);
        }

        /// <summary>
        /// Filters and detaches in the same way as the submit error handler, then passes the raw
        /// response body as Message, with ScoreReturnCode left at 0.
        /// </summary>
        void _networkManager_retrieveScore_OnGetStringError(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("RetrieveScore"))
                return;
            _manager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_retrieveScore_OnGetStringCompleted);
            _manager.OnGetStringError -= new GetStringError(_networkManager_retrieveScore_OnGetStringError); 
            if (_retrieveScoreError != null)
            {
                _retrieveScoreError.Invoke(this, new RetrieveScoreArgs() {Message = e.Value});
    	    }
        }

        /// <summary>
        /// Detaches before parsing, so the handlers are removed even when nothing is raised. That
        /// happens when no completion handler is attached or the body is null or empty.
        /// </summary>
        void _networkManager_retrieveScore_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("RetrieveScore"))
                return;
	    _manager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_retrieveScore_OnGetStringCompleted);
	    _manager.OnGetStringError -= new GetStringError(_networkManager_retrieveScore_OnGetStringError);
            if (_retrieveScoreCompleted != null && !string.IsNullOrEmpty(e.Value))
            {
                // Expects the deserializer to return a Dictionary<string, object> for the reply
                // and a List<Dictionary<string, object>> for ScoreItems. Another shape makes these
                // casts throw InvalidCastException, and a missing key throws KeyNotFoundException.
                var json = (Dictionary<string, object>) ManagerHelper.Serialization.JsonDeserialize(e.Value);
                // Convert.ToInt32 accepts numbers or numeric strings and turns a null value into
                // 0.
                var scoreCode = Convert.ToInt32(json["ScoreReturnCode"]);
                var message = json["Message"] == null ? "" : json["Message"].ToString();
                var retrieveScoreArgs = new RetrieveScoreArgs() {ScoreReturnCode = scoreCode, Message = message };
                var scoreItems = (List<Dictionary <string, object>>) json["ScoreItems"];

                // Unlike submit, a nonzero ScoreReturnCode does not stop processing. Items are
                // still read, and the completed event carries the code for the handler to check.
                for (var i = 0; i < scoreItems.Count; i++)
                {
                    var scoreItem = scoreItems[i];
                    var position = Convert.ToInt32(scoreItem["Position"]);
                    var velvetraIdKey = scoreItem["VelvetraIdKey"] == null ? "" : scoreItem["VelvetraIdKey"].ToString();
                    var username = scoreItem["Username"] == null ? "" : scoreItem["Username"].ToString();
                    var score = Convert.ToInt32(scoreItem["Score"]);
                    var deviceTypeCode = Convert.ToInt32(scoreItem["DeviceTypeCode"]);
                    var countryCode = scoreItem["CountryCode"] == null ? "" : scoreItem["CountryCode"].ToString();
                        retrieveScoreArgs.Items.Add(new ScoreItem() {
                                CountryCode = countryCode,
                                DeviceTypeCode = deviceTypeCode, 
                                Position = position, 
                                Score = score, 
                                VelvetraIdKey = velvetraIdKey, 
                                Username = username});
                }

                _retrieveScoreCompleted.Invoke(this, retrieveScoreArgs);
            }
        }

        /// <summary>
        /// Besides filtering and detaching like the other handlers, this one turns a nonzero
        /// ScoreReturnCode into an error event and then raises no completion.
        /// </summary>
        void _networkManager_SubmitScore_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("SubmitScore"))
                return;
	    _manager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_SubmitScore_OnGetStringCompleted); 
	    _manager.OnGetStringError -= new GetStringError(_networkManager_SubmitScore_OnGetStringError);
	    // Nothing is parsed unless a completion handler is attached and the body is non-empty. So
	    // a failing code reaches OnSubmitScoreError only when OnSubmitScoreCompleted also has a
	    // subscriber.
	    if (_submitScoreCompleted != null && !string.IsNullOrEmpty(e.Value))
            {
                var json = (Dictionary<string, object>) ManagerHelper.Serialization.JsonDeserialize(e.Value);
                var scoreCode = Convert.ToInt32(json["ScoreReturnCode"]);
                var message = json["Message"] == null ? "" : json["Message"].ToString();

                // For example, code 3 with message "x" raises OnSubmitScoreError carrying both
                // values and returns before ScoreItems is read. Code 0 falls through to build the
                // item list.
                if(scoreCode != 0 && _submitScoreError != null)
                    _submitScoreError.Invoke(this, new SubmitScoreArgs() {Message = message, ScoreReturnCode = scoreCode });
                if (scoreCode != 0)
                    return;

                var args = new SubmitScoreArgs() { ScoreReturnCode = scoreCode, Message = message};

                // Items are read the same way as in the retrieve handler: numbers go through
                // Convert.ToInt32, and null strings become empty strings.
                var items = (List<Dictionary<string, object>>) json["ScoreItems"];
                for(int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var position = Convert.ToInt32(item["Position"]);
                    var velvetraIdKey = item["VelvetraIdKey"] == null ? "" : item["VelvetraIdKey"].ToString();
                    var username = item["Username"] == null ? "" : item["Username"].ToString();
                    var score = Convert.ToInt32(item["Score"]);
                    var deviceTypeCode = Convert.ToInt32(item["DeviceTypeCode"]);
                    var countryCode = item["CountryCode"] == null ? "" : item["CountryCode"].ToString();
                    args.Items.Add(new ScoreItem() {
                                            CountryCode = countryCode,
                                            DeviceTypeCode = deviceTypeCode, 
                                            Position = position, 
                                            Score = score, 
                                            VelvetraIdKey = velvetraIdKey, 
                                            Username = username});
                }

                    _submitScoreCompleted.Invoke(this, args);
                
            }
        }

    }

    /// <summary>
    /// Items starts as an empty list, so args raised without items still expose a non-null list.
    /// </summary>
    public class SubmitScoreArgs : EventArgs
    {
        public SubmitScoreArgs()
        {
            Items = new List<ScoreItem>();
        }
        public int ScoreReturnCode { get; set; }
        public string Message { get; set; }
        public List<ScoreItem> Items { get; set; }
    }

    /// <summary>
    /// The input to SubmitScoreAsync. VelvetraID is sent under the name velvetraIdKey, and Score is
    /// sent through int.ToString.
    /// </summary>
    public class SubmitScoreRequest
    {
        public string VelvetraID { get; set; }
        public string AuthToken { get; set; }
        public int Score { get; set; }
    }

    public class UpdateUsernameRequest
    {
        public string VelvetraIDKey { get; set; }
        public string Username { get; set; }
    }

    /// <summary>
    /// IdReturnCode here is a plain int, not the IdReturnCode enum.
    /// </summary>
    public class UpdateUsernameArgs : EventArgs
    {
        public int IdReturnCode { get; set; }
        public string Message { get; set; }
    }
}
