/*
 * Requests ads from the Velvetra service and reports each reply through OnGetAdCompleted or
 * OnGetAdError. GetAdAsync turns a RetrieveAdRequest into POST parameters and hands them to AskAd.
 * AskAd keeps a list of pending requests for each network manager and sends only one at a time on
 * each network, because a reply carries no ad index of its own. When a reply or error whose URL
 * equals _lastUrl arrives, AskNextAd removes the oldest pending request for that network and sends
 * the next one. It returns the answered request's parameters so that request's adIndex can be
 * reported. The handlers stay subscribed to a network until its list is empty.
 */
using System;
using Velvetra.Device.Engine;
using System.Collections.Generic;
using System.Globalization;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// Class to handle the method call to retrive the ADs from Velvetra.Service
    /// </summary>
    public class VelvetraADManager
    {
        #region Events

        /// <summary>
        /// Event to get the AD result from Smyowlservice
        /// </summary>
        public event GetAdCompleted OnGetAdCompleted
        {
            // Backed by a private delegate so the reply handler can null-check it and invoke it
            // directly.
            add { _getAdCompleted += value; }
            remove { _getAdCompleted -= value; }
        }

        /// <summary>
        /// Network errors are raised here rather than through OnGetAdCompleted; their args carry
        /// only AdIndex and the network's message.
        /// </summary>
        public event GetAdError OnGetAdError
        {
            add { _getAdError += value; }
            remove { _getAdError -= value; }
        }

        #endregion

        #region Delegates

        public delegate void GetAdCompleted(object sender, RetrieveAdArgs e);

        public delegate void GetAdError(object sender, RetrieveAdArgs e);

        #endregion

        /// <summary>
        /// Set from the newest request by GetAdAsync, then replaced by the answered request's
        /// adIndex just before each event is raised.
        /// </summary>
        private int _adIndex;
        /// <summary>
        /// Pending requests in the order asked, each paired with the network it must go out on; the
        /// first entry for a network is the one in flight on it.
        /// </summary>
        private List<KeyValuePair<INetworkManager, Dictionary<string, string>>> _adRequests = new List<KeyValuePair<INetworkManager, Dictionary<string, string>>>();
        /// <summary>
        /// Used both to send queued requests and to recognise replies; every GetAdAsync builds it
        /// from the same template and _version, so its value does not change between calls.
        /// </summary>
        private string _lastUrl;

        /// <summary>
        /// Network used by the one-argument GetAdAsync; the two-argument overload uses the network
        /// it is given instead.
        /// </summary>
        private INetworkManager _networkManager;
        private ISerializationManager _serializationManager;
        private int _version;
        private GetAdCompleted _getAdCompleted;
        private GetAdError _getAdError;

        /// <summary>
        /// Create the manager with the services version, the network and the serialization managers
        /// </summary>
        public VelvetraADManager(int velvetraServicesVersion, INetworkManager networkManager, ISerializationManager serializationManager)
        {
            _networkManager = networkManager;
            _serializationManager = serializationManager;
            _version = velvetraServicesVersion;
        }

        /// <summary>
        /// Method to ask the AD of Velvetra
        /// </summary>
        public void GetAdAsync(RetrieveAdRequest request)
        {
            _adIndex = request.AdIndex;

            // Removing before adding keeps a single subscription of each handler when several ads
            // are asked in a row on this network.
            _networkManager.OnGetStringCompleted -= _networkManager_OnGetStringCompleted;
            _networkManager.OnGetStringError -= _networkManager_OnGetStringError;
            _networkManager.OnGetStringCompleted += _networkManager_OnGetStringCompleted;
            _networkManager.OnGetStringError += _networkManager_OnGetStringError;

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            //Enviar server data
            parameters.Add("productKey", request.ProductKey);
            parameters.Add("velvetraIdKey", request.VelvetraIDKey);
            // Values are sent as strings; adIndex is read back from this dictionary when the reply
            // arrives.
            parameters.Add("adIndex", request.AdIndex.ToString());
            parameters.Add("deviceTypeCode", request.DeviceTypeCode.ToString());
            parameters.Add("deviceString", request.DeviceString);
            parameters.Add("deviceWidth", request.DeviceWidth.ToString());
			parameters.Add("deviceHeight", request.DeviceHeight.ToString());
            // Coordinates use the invariant culture so the decimal separator is a dot; for
            // example, 41.5 is sent as "41.5" whatever the device locale is.
            parameters.Add("latitude", request.GeolocationPosition.Latitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("longitude", request.GeolocationPosition.Longitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("clientVersion", request.ClientVersion);

            // The services version fills the "{0}" placeholder of the ad URL.
            _lastUrl = Constants.URI_AD_RETRIEVE.Replace("{0}", _version.ToString());
            AskAd(_networkManager, parameters);
        }

        /// <summary>
        /// Method to ask the AD of Velvetra
        /// </summary>
        public void GetAdAsync(RetrieveAdRequest request, INetworkManager networkManager)
        {
            // Works like the other overload but on a caller-chosen network, which gets its own
            // pending list and its own subscriptions.
            _adIndex = request.AdIndex;

            // The sender of each reply is this network, which tells AskNextAd which pending list
            // to advance.
            networkManager.OnGetStringCompleted -= _networkManager_OnGetStringCompleted;
            networkManager.OnGetStringError -= _networkManager_OnGetStringError;
            networkManager.OnGetStringCompleted += _networkManager_OnGetStringCompleted;
            networkManager.OnGetStringError += _networkManager_OnGetStringError;
            
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            //Enviar server data
            parameters.Add("productKey", request.ProductKey);
            parameters.Add("velvetraIdKey", request.VelvetraIDKey);
            parameters.Add("adIndex", request.AdIndex.ToString());
            parameters.Add("deviceTypeCode", request.DeviceTypeCode.ToString());
            parameters.Add("deviceString", request.DeviceString);
            parameters.Add("deviceWidth", request.DeviceWidth.ToString());
			parameters.Add("deviceHeight", request.DeviceHeight.ToString());
            parameters.Add("latitude", request.GeolocationPosition.Latitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("longitude", request.GeolocationPosition.Longitude.ToString(CultureInfo.InvariantCulture));
            parameters.Add("clientVersion", request.ClientVersion);

            _lastUrl = Constants.URI_AD_RETRIEVE.Replace("{0}", _version.ToString());
            AskAd(networkManager, parameters);
        }

        /// <summary>
        /// One ad at a time on a network: the reply names no index, so the next is asked when this one is answered
        /// </summary>
        private void AskAd(INetworkManager network, Dictionary<string, string> parameters)
        {
            // The request is queued even when it is sent at once, so AskNextAd can find it when
            // its reply arrives.
            _adRequests.Add(new KeyValuePair<INetworkManager, Dictionary<string, string>>(network, parameters));
            // A count of 1 means nothing else is pending on this network, so the request is sent
            // now; otherwise it waits. For example, asking ads 0, 1 and 2 on one network sends 0
            // and queues 1 and 2.
            if (_adRequests.FindAll(p => p.Key == network).Count == 1)
                network.GetStringAsync(_lastUrl, "POST", parameters);
        }

        /// <summary>
        /// Takes the answered ad off the network's requests and asks the next one, or stops listening when none is left
        /// </summary>
        private Dictionary<string, string> AskNextAd(INetworkManager network)
        {
            // Find returns the oldest entry for the network, which is the one in flight; with no
            // match it returns a default pair whose Key is null.
            KeyValuePair<INetworkManager, Dictionary<string, string>> asked = _adRequests.Find(p => p.Key == network);
            _adRequests.Remove(asked);
            // Continuing the example, the reply to ad 0 removes its entry, and ad 1 is found here
            // and sent.
            KeyValuePair<INetworkManager, Dictionary<string, string>> next = _adRequests.Find(p => p.Key == network);
            if (next.Key != null)
            {
                next.Key.GetStringAsync(_lastUrl, "POST", next.Value);
            }
            else
            {
                // With nothing left pending, the handlers are detached; the next GetAdAsync
                // attaches them again.
                network.OnGetStringCompleted -= _networkManager_OnGetStringCompleted;
                network.OnGetStringError -= _networkManager_OnGetStringError;
            }
            // Returns the answered request's parameters so the caller can report its adIndex.
            return asked.Value;
        }

        /// <summary>
        /// Handler to attach into an error
        /// </summary>
        private void _networkManager_OnGetStringError(object sender, GetStringArgs e)
        {
            // An exact URL match filters out replies to other requests made on the same network
            // object.
            if (e.Url != _lastUrl)
            {
                return;
            }
            // The queue is advanced before the event is raised. The reported index is the answered
            // request's, for example "0" becomes 0, and a handler that asks for another ad joins a
            // list that no longer holds the answered entry.
            _adIndex = Convert.ToInt32(AskNextAd((INetworkManager)sender)["adIndex"]);

            
            if (_getAdError != null)
            {
                // AdReturnCode stays at its default of 0 here; an error is told apart by arriving
                // through OnGetAdError.
                RetrieveAdArgs args = new RetrieveAdArgs() {AdIndex = _adIndex, Message = e.Value};
                _getAdError(this, args);
            }
          
        }
              

        /// <summary>
        /// Handler to attach into the data response
        /// </summary>
        private void _networkManager_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            if (e.Url != _lastUrl)
            {
                return;
            }
            // Every matching reply advances the queue first, even one that raises no event below.
            _adIndex = Convert.ToInt32(AskNextAd((INetworkManager)sender)["adIndex"]);


            // An empty reply, or one without the text "AdReturn", ends here with no event.
            if (!string.IsNullOrEmpty(e.Value) && e.Value.Contains("AdReturn"))
            {

                if (_getAdCompleted != null && !string.IsNullOrEmpty(e.Value))
                {
                    try
                    {
                        // The deserializer yields a string-keyed dictionary; a missing key or a
                        // failed cast throws into the catch below.
                        Dictionary<string, object> root = (Dictionary<string, object>)_serializationManager.JsonDeserialize(e.Value);

                        // Convert.ToInt32 accepts whatever numeric type or numeric string the
                        // deserializer produced for the code.
                        int code = Convert.ToInt32(root["AdReturnCode"]);
                        string msg = root["Message"] == null ? "" : root["Message"].ToString();

                        // Ad details are read only for code 0, and JSON nulls in the string fields
                        // become empty strings.
                        if (code == 0)
                        {
                            int source = Convert.ToInt32(root["AdSource"]);
                            string pubId = root["PubId"] == null ? "" : root["PubId"].ToString();
                            string imageUrl = root["ImageUrl"] == null ? "" : root["ImageUrl"].ToString();
                            int type = Convert.ToInt32(root["AdTargetType"]);
                            string targetKey = root["TargetKey"] == null ? "" : root["TargetKey"].ToString();
    

                            _getAdCompleted(this, new RetrieveAdArgs
                                                      {
                                                          AdIndex = _adIndex,
                                                          AdReturnCode = code,
                                                          AdTargetType = type,
                                                          AdSource = source,
                                                          ImageUrl = imageUrl,
                                                          Message = msg,
                                                          PubId = pubId,
                                                          TargetKey = targetKey,
                                                          JsonString = e.Value
                                                      });
                        }
                        else
                        {
                            // Non-zero codes report only the code and message, with the ad fields
                            // zeroed or empty and the raw reply kept in JsonString.
                            _getAdCompleted(this, new RetrieveAdArgs
                                                      {
                                                          AdIndex = _adIndex,
                                                          AdReturnCode = code,
                                                          AdTargetType = 0,
                                                          AdSource = 0,
                                                          ImageUrl = string.Empty,
                                                          Message = msg,
                                                          PubId = string.Empty,
                                                          TargetKey = string.Empty,
                                                          JsonString = e.Value
                                                      });
                            
                        }
                    }
                    catch (Exception ex)
                    {
                        // A reply that cannot be read is reported as a completed event with code
                        // -1 and the exception's message, not through OnGetAdError.
                        _getAdCompleted(this, new RetrieveAdArgs
                        {
                            AdIndex = _adIndex,
                            AdReturnCode = -1,
                            AdTargetType = 0,
                            AdSource = 0,
                            ImageUrl = string.Empty,
                            Message = ex.Message,
                            PubId = string.Empty,
                            TargetKey = string.Empty,
                            JsonString = e.Value
                        });

                    }
                }
            }


        }
    }
}
