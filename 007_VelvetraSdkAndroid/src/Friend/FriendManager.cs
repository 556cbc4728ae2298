/*
 * Fetches a user's friend list from the remote service in two forms and reports results through a
 * completed event and an error event. GetFriendList and GetCombinedFriendList each subscribe
 * handlers to the shared network manager, build the same POST fields and start a request against
 * their own URI template. The combined request can also ask for an uncompressed reply. Each
 * completion handler acts only on responses whose URL names its endpoint, then unsubscribes,
 * parses the JSON and raises either OnGetFriendCompleted with the friend lists or
 * OnGetFriendsError with the server message. One error handler serves both requests and removes
 * every subscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine;

namespace Velvetra.Device.Engine.Friend
{
    public class FriendManager
    {

        public delegate void GetFriendCompleted(object sender, GetFriendCompletedArgs e);
        /// <summary>
        /// Error subscribers receive both network failures, carrying the network manager's value,
        /// and non-success codes returned by the service, carrying the server message.
        /// </summary>
        public event GetFriendsError OnGetFriendsError
        {
            add { _getFriendsError += value; }
            remove { _getFriendsError -= value; }
        }
        public delegate void GetFriendsError(object sender, GetFriendsErrorArgs e);

        /// <summary>
        /// These fields back the public events; the handlers test them for null and invoke them
        /// directly.
        /// </summary>
        GetFriendCompleted _getFriendsCompleted;
        GetFriendsError _getFriendsError;

        INetworkManager _networkManager;
        ISerializationManager _serializationManager;

        private int _version;
        private int _deviceTypeCode;
        private string _productKey;
        private string _deviceString;
        private string _clientVersion;
        private IGeolocationManager _geolocationManager;

        public event GetFriendCompleted OnGetFriendCompleted
        {
            add { _getFriendsCompleted += value; }
            remove { _getFriendsCompleted -= value; }
        }

        /// <summary>
        /// The geolocation manager may be null here; requests are then sent without latitude and
        /// longitude.
        /// </summary>
        public FriendManager(int velvetraServicesVersion, INetworkManager networkManager, ISerializationManager serializationManager, int deviceTypeCode, string productKey, string deviceString, IGeolocationManager geolocationManager, string clientVersion)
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


        /// <summary>
        /// Clears both events' subscribers but not the network manager subscriptions. A pending
        /// reply still reaches the handlers, which then unsubscribe without parsing anything or
        /// raising events.
        /// </summary>
        public void UnRegistersEventHandlers()
        {
            _getFriendsCompleted = null;
            _getFriendsError = null;
        }

        

        public void GetFriendList(RetrieveFriendListRequest request)
        {
            // Handlers are attached before the request starts. Calling this twice before a reply
            // adds a second pair of subscriptions, and each matching reply removes one pair.
            _networkManager.OnGetStringCompleted += new GetStringCompleted(_networkManager_OnGetStringCompleted);
            _networkManager.OnGetStringError += new GetStringError(_networkManager_OnGetStringError);

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("productKey", this._productKey);
            param.Add("velvetraIdKey", request.VelvetraIdKey);
            param.Add("deviceTypeCode", this._deviceTypeCode.ToString());
            param.Add("deviceString", this._deviceString);
            // Latitude and longitude are sent only when a position exists; invariant culture
            // formats -46.6 as "-46.6", never "-46,6".
            if (this._geolocationManager != null && this._geolocationManager.Position != null)
            {
                param.Add("latitude", this._geolocationManager.Position.Latitude.ToString(CultureInfo.InvariantCulture) ?? "");
                param.Add("longitude", this._geolocationManager.Position.Longitude.ToString(CultureInfo.InvariantCulture) ?? "");
            }
            // A null search name is sent as an empty string rather than left out.
            param.Add("nameToFind", request.NameToFind ?? "");
            param.Add("displayStart", request.DisplayStart.ToString());
            param.Add("displayLenght", request.DisplayLenght.ToString());
            param.Add("clientVersion", this._clientVersion);
            param.Add("authToken", request.AuthToken);
            // ForceFacebookUpdate is a nullable bool: true becomes "True", false becomes "False",
            // and no value becomes an empty string.
            param.Add("forceFacebookUpdate", request.ForceFacebookUpdate.ToString());

            _networkManager.GetStringAsync(Constants.URI_FRIEND_LIST.Replace("{0}", this._version.ToString()), "POST", param);
        }

        /// <summary>
        /// Sends the same fields as GetFriendList, but the reply is handled by
        /// OnGetStringCompleted, which reads a single "Friends" array.
        /// </summary>
        public void GetCombinedFriendList(RetrieveFriendListRequest request, bool useGZip)
        {
             _networkManager.OnGetStringCompleted += new GetStringCompleted(OnGetStringCompleted);
            _networkManager.OnGetStringError += new GetStringError(_networkManager_OnGetStringError);

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("productKey", this._productKey);
            param.Add("velvetraIdKey", request.VelvetraIdKey);
            param.Add("deviceTypeCode", this._deviceTypeCode.ToString());
            param.Add("deviceString", this._deviceString);
            if (this._geolocationManager != null && this._geolocationManager.Position != null)
            {
                param.Add("latitude", this._geolocationManager.Position.Latitude.ToString(CultureInfo.InvariantCulture) ?? "");
                param.Add("longitude", this._geolocationManager.Position.Longitude.ToString(CultureInfo.InvariantCulture) ?? "");
            }
            param.Add("nameToFind", request.NameToFind ?? "");
            param.Add("displayStart", request.DisplayStart.ToString());
            param.Add("displayLenght", request.DisplayLenght.ToString());
            param.Add("clientVersion", this._clientVersion);
            param.Add("authToken", request.AuthToken);
            param.Add("forceFacebookUpdate", request.ForceFacebookUpdate.ToString());

            // When compression is off, the server is told through disableGzipPack and the flag is
            // also passed to the network call.
            if (!useGZip)
            {
                param.Add("disableGzipPack", "True");
            }

            _networkManager.GetStringAsync(Constants.URI_COMBININED_FRIEND_LIST.Replace("{0}", this._version.ToString()), "POST", useGZip, param);
        }

        private void OnGetStringCompleted(object sender, GetStringArgs e)
        {
            // This handler needs "GetCombinedFriendList" in the URL and the other completion
            // handler needs "GetFriendList". The first string does not contain the second, so
            // neither handler claims the other's reply through these names.
            if (!e.Url.Contains("GetCombinedFriendList"))
                return;
            _networkManager.OnGetStringCompleted -= new GetStringCompleted(OnGetStringCompleted);
            _networkManager.OnGetStringError -= new GetStringError(_networkManager_OnGetStringError);
            // Without a completed subscriber nothing is parsed and no error event is raised, even
            // for a failure code; an empty body likewise raises nothing.
            if (_getFriendsCompleted != null)
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    // Parsing goes through the shared ManagerHelper serializer rather than the
                    // injected _serializationManager.
                    var ret = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int friendReturnCodeInt = Convert.ToInt32(ret["FriendReturnCode"]);

                    FriendReturnCode friendReturnCode;
                    // Any code other than Success collapses to InvalidParameter, so subscribers
                    // never see the server's specific failure code.
                    switch (friendReturnCodeInt)
                    {
                        case (int)FriendReturnCode.Success:
                            friendReturnCode = FriendReturnCode.Success;
                            break;
                        default:
                            friendReturnCode = FriendReturnCode.InvalidParameter;
                            break;
                    }

                    var message = ret["Message"] == null ? "" : ret["Message"].ToString();
                    var serviceVersion = ret["ServicesVersion"] == null ? "" : ret["ServicesVersion"].ToString();
                    var returns = new GetFriendCompletedArgs()
                    {
                        Message = message,
                        ServiceVersion = serviceVersion,
                        FriendReturnCode = friendReturnCode
                    };

                    // A failure goes to the error event with this as sender, and the completed
                    // event is not raised.
                    if (friendReturnCode != FriendReturnCode.Success)
                    {
                        var getFriendsErrorArgs = new GetFriendsErrorArgs()
                        {
                            Message = message
                        };

                        if (_getFriendsError != null)
                        {
                            _getFriendsError(this, getFriendsErrorArgs);
                        }

                        return;
                    }

                    var total = 0;
                    // TotalFriends is optional: absent or null gives 0, and a value of "42" gives
                    // 42.
                    if (ret.ContainsKey("TotalFriends"))
                        total = ret["TotalFriends"] == null ? 0 : Convert.ToInt32(ret["TotalFriends"].ToString());

                    returns.TotalFriends = total;
     
                    // The combined reply holds one "Friends" array, which is copied into
                    // EvritroFriends. A missing key or a value that is not a list of objects
                    // throws.
                    List<Dictionary<string, object>> velvetraFriendList = (List<Dictionary<string, object>>)(ret["Friends"]);



                    for (int i = 0; i < velvetraFriendList.Count; i++)
                    {
                        var velvetraFriend = velvetraFriendList[i];
                        // Each of the four friend keys must be present; only null values become
                        // empty strings.
                        var velvetraIdKey = velvetraFriend["VelvetraIdKey"] == null ? "" : velvetraFriend["VelvetraIdKey"].ToString();
                        var username = velvetraFriend["Username"] == null ? "" : velvetraFriend["Username"].ToString();
                        var picture = velvetraFriend["Picture"] == null ? "" : velvetraFriend["Picture"].ToString();
                        var facebookId = velvetraFriend["FacebookId"] == null ? "" : velvetraFriend["FacebookId"].ToString();

                        returns.EvritroFriends.Add(new Friend()
                        {
                            FacebookId = facebookId,
                             Picture = picture,
                             VelvetraIdKey = velvetraIdKey,
                            Username = username
                        });

                    }

                    // Replaces the constructor's empty list with another empty one, so
                    // FacebookFriends is always empty for combined replies.
                    returns.FacebookFriends = new List<Friend>();

                    // The completed event is raised with a null sender, while the error event
                    // passes this.
                    _getFriendsCompleted(null, returns);

                    return;
                }
            }
        }

        void _networkManager_OnGetStringError(object sender, GetStringArgs e)
        {
            // Any URL containing "FriendList" matches, which covers both endpoint names. All three
            // handlers are then removed so neither request leaves a subscription behind; removing
            // one that was never added has no effect.
            if (!e.Url.Contains("FriendList"))
                return;

            _networkManager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_OnGetStringCompleted);
            _networkManager.OnGetStringCompleted -= new GetStringCompleted(OnGetStringCompleted);
            _networkManager.OnGetStringError -= new GetStringError(_networkManager_OnGetStringError);

            if (_getFriendsError != null)
            {
                // For network failures the message is the raw value supplied by the network
                // manager.
                var getFriendsErrorArgs = new GetFriendsErrorArgs()
                {
                    Message = e.Value
                };
                _getFriendsError(this, getFriendsErrorArgs);
            }

        }

        void _networkManager_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (!e.Url.Contains("GetFriendList"))
                return;
            _networkManager.OnGetStringCompleted -= new GetStringCompleted(_networkManager_OnGetStringCompleted);
            _networkManager.OnGetStringError -= new GetStringError(_networkManager_OnGetStringError);

            if (_getFriendsCompleted != null)
            {
                if (!string.IsNullOrEmpty(e.Value))
                {
                    // Parsing, the return-code mapping and the failure path are the same as in the
                    // combined handler; only the friend arrays differ.
                    var ret = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int friendReturnCodeInt = Convert.ToInt32(ret["FriendReturnCode"]);

                    FriendReturnCode friendReturnCode;
                    switch (friendReturnCodeInt)
                    {
                        case (int)FriendReturnCode.Success:
                            friendReturnCode = FriendReturnCode.Success;
                            break;
                        default:
                            friendReturnCode = FriendReturnCode.InvalidParameter;
                            break;
                    }

                    var message = ret["Message"] == null ? "" : ret["Message"].ToString();
                    var serviceVersion = ret["ServicesVersion"] == null ? "" : ret["ServicesVersion"].ToString();
                    var returns = new GetFriendCompletedArgs()
                    {
                        Message = message,
                        ServiceVersion = serviceVersion,
                        FriendReturnCode = friendReturnCode
                    };

                    if (friendReturnCode != FriendReturnCode.Success)
                    {
                        var getFriendsErrorArgs = new GetFriendsErrorArgs()
                        {
                            Message = message
                        };

                        if (_getFriendsError != null)
                        {
                            _getFriendsError(this, getFriendsErrorArgs);
                        }

                        return;
                    }

                    var total = 0;
                    if (ret.ContainsKey("TotalFriends"))
                        total = ret["TotalFriends"] == null ? 0 : Convert.ToInt32(ret["TotalFriends"].ToString());

                    returns.TotalFriends = total;

                    // Friends are read from the "EvritroFriends" key here, not from "Friends" as
                    // in the combined reply, and the key must be present.
                    List<Dictionary<string, object>> velvetraFriendList = (List<Dictionary<string, object>>)(ret["EvritroFriends"]);

                    for (int i = 0; i < velvetraFriendList.Count; i++)
                    {
                        var velvetraFriend = velvetraFriendList[i];
                        var velvetraIdKey = velvetraFriend["VelvetraIdKey"] == null ? "" : velvetraFriend["VelvetraIdKey"].ToString();
                        var username = velvetraFriend["Username"] == null ? "" : velvetraFriend["Username"].ToString();
                        var picture = velvetraFriend["Picture"] == null ? "" : velvetraFriend["Picture"].ToString();
                        var facebookId = velvetraFriend["FacebookId"] == null ? "" : velvetraFriend["FacebookId"].ToString();

                        returns.EvritroFriends.Add(new Friend()
                        {
                            FacebookId = facebookId,
                            Picture = picture,
                            VelvetraIdKey = velvetraIdKey,
                            Username = username
                        });

                    }

                    // The separate "FacebookFriends" array fills the second list, with the same
                    // four fields per entry, and must also be present.
                    List<Dictionary<string, object>> fbFriendList = (List<Dictionary<string, object>>)(ret["FacebookFriends"]);
                    for (int i = 0; i < fbFriendList.Count; i++)
                    {
                        Dictionary<string, object> fbFriend = fbFriendList[i];
                        var velvetraIdKey = fbFriend["VelvetraIdKey"] == null ? "" : fbFriend["VelvetraIdKey"].ToString();
                        var username = fbFriend["Username"] == null ? "" : fbFriend["Username"].ToString();
                        var picture = fbFriend["Picture"] == null ? "" : fbFriend["Picture"].ToString();
                        var facebookId = fbFriend["FacebookId"] == null ? "" : fbFriend["FacebookId"].ToString();

                        returns.FacebookFriends.Add(new Friend()
                        {
                            FacebookId = facebookId,
                            Picture = picture,
                            VelvetraIdKey = velvetraIdKey,
                            Username = username
                        });
                    }

                    _getFriendsCompleted(null, returns);

                    return;
                }
            }
        }
    }

    public class GetFriendsErrorArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class GetFriendCompletedArgs : EventArgs
    {
        /// <summary>
        /// Both lists start empty so the handlers can Add to them without null checks.
        /// </summary>
        public GetFriendCompletedArgs()
        {
            EvritroFriends = new List<Friend>();
            FacebookFriends = new List<Friend>();
        }

        public int TotalFriends { get; set; }

        public string ServiceVersion { get; set; }
        public string Message { get; set; }
        public FriendReturnCode FriendReturnCode { get; set; }
        public List<Friend> EvritroFriends { get; set; }
        public List<Friend> FacebookFriends { get; set; }
    }

    /// <summary>
    /// Holds the same status fields and friend lists as GetFriendCompletedArgs, without a total.
    /// </summary>
    public class ListFriendResult
    {
        public FriendReturnCode FriendReturnCode { get; set; }
        public string Message { get; set; }
        public string ServicesVersion { get; set; }
        public List<Friend> EvritroFriends { get; set; }
        public List<Friend> FacebookFriends { get; set; }
    }

    /// <summary>
    /// FriendManager reads only VelvetraIdKey, AuthToken, ForceFacebookUpdate, NameToFind,
    /// DisplayStart and DisplayLenght from this request. Product, device, location and
    /// client-version values come from the manager's constructor instead.
    /// </summary>
    public class RetrieveFriendListRequest
    {
        public string ProductKey { get; set; }
        public string VelvetraIdKey { get; set; }
        public string AuthToken { get; set; }
        
        public bool? ForceFacebookUpdate { get; set; }

        public int DeviceTypeCode { get; set; }
        public string DeviceString { get; set; }
        public string Latitude { get; set; }
        public string Logitude { get; set; }
        public string ClientVersion { get; set; }

        public string NameToFind { get; set; }

        public int DisplayStart { get; set; }
        public int DisplayLenght { get; set; }
    }
}
