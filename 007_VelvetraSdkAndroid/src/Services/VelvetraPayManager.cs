/*
 * Creates and confirms payment orders with the Velvetra service through the shared
 * ManagerHelper.Network object. CreateOrder and ConfirmOrder each build POST parameters from the
 * product and device constants, the current location and the current user's ID key and auth token.
 * Each then subscribes its own pair of handlers and sends the request. Each handler pair
 * unsubscribes itself on the first reply or error it receives. A create reply yields its return
 * code and order key through OnCreateOrderCompleted, and a confirm reply yields true through
 * OnConfirmOrderCompleted only when its ReturnCode is 0.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Device.Engine.Services
{
    public class VelvetraPayManager
    {
        #region event handlers

        /// <summary>
        /// Obtain the EvritroPayOrderKey
        /// </summary>
        public event CreateOrderCompleted OnCreateOrderCompleted
        {
            add { _createOrderCompleted += value; }
            remove { _createOrderCompleted -= value; }
        }

        public event ConfirmOrderCompleted OnConfirmOrderCompleted
        {
            add { _confirmOrderCompleted += value; }
            remove { _confirmOrderCompleted -= value; }
        }

        #endregion

        #region delegates

        public delegate void CreateOrderCompleted(object sender, CreateOrderResponseArgs e);

        /// <summary>
        /// The bool is true only for a confirm reply whose ReturnCode is 0, and false for any other
        /// code or a network error.
        /// </summary>
        public delegate void ConfirmOrderCompleted(object sender, bool e);

        #endregion

        private CreateOrderCompleted _createOrderCompleted;
        private ConfirmOrderCompleted _confirmOrderCompleted;

        /// <summary>
        /// Velvetra Create order request
        /// </summary>
        public void CreateOrder(int evritroPayTypeCode, int amount, string productItem, string broker)
        {
            // The handlers are attached before sending so the reply cannot be missed; they detach
            // themselves when it comes.
            ManagerHelper.Network.OnGetStringCompleted += Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_OnGetStringError;
            
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //Enviar server data
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
            parameters.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString());
            parameters.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString());
            parameters.Add("evritroPayTypeCode", evritroPayTypeCode.ToString());
            parameters.Add("amount", amount.ToString());
            parameters.Add("evritroPayBrokerKey", broker);
            parameters.Add("productItem", productItem);
            // ManagerHelper.VelvetraID.CurrentUser is read here, so a current user must be set
            // before an order is created or confirmed.
            parameters.Add("velvetraIdKey", ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey);
            parameters.Add("authToken", ManagerHelper.VelvetraID.CurrentUser.AuthToken);


            // The services version replaces the "{0}" placeholder in the create-order URL.
            string url = Constants.URI_PAY_CREATE_ORDER.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString());
            ManagerHelper.Network.GetStringAsync(url, "POST", parameters);
        }

        public void ConfirmOrder(string orderKey, string signedRequest)
        {
            // Passes no signature, so no unsignedRequest parameter is sent.
            ConfirmOrder(orderKey, signedRequest, null);
        }

        public void ConfirmOrder(string orderKey, string signedRequest, string signature)
        {
            ManagerHelper.Network.OnGetStringCompleted += Network_Confirm_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_Confirm_OnGetStringError;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //Enviar server data
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
            parameters.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString());
            parameters.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString());
            parameters.Add("velvetraIdKey", ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey);
            parameters.Add("authToken", ManagerHelper.VelvetraID.CurrentUser.AuthToken);

            parameters.Add("orderKey", orderKey);
            parameters.Add("signedRequest", signedRequest);

            // The signature argument is added under the key unsignedRequest only when it is
            // non-empty.
            if (!string.IsNullOrEmpty(signature))
            {
                parameters.Add("unsignedRequest", signature);
            }

            string url = Constants.URI_PAY_CONFIRM_ORDER.Replace("{0}",
                                                                 EvritroConstants.VelvetraServicesVersion.ToString());
            ManagerHelper.Network.GetStringAsync(url, "POST", parameters);
        }

        void Network_Confirm_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            // Detaching first means this handler pair answers one reply for each subscription.
            ManagerHelper.Network.OnGetStringCompleted -= Network_Confirm_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_Confirm_OnGetStringError;

            var json = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

            // Convert.ToInt32 accepts the numeric type the deserializer produced; only 0 counts as
            // confirmed.
            int returnCode = Convert.ToInt32(json["ReturnCode"]);

            if (_confirmOrderCompleted != null)
            {
                _confirmOrderCompleted(this, returnCode == 0);
            }
        }

        void Network_Confirm_OnGetStringError(object sender, GetStringArgs e)
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_Confirm_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_Confirm_OnGetStringError;
            // A network error reports false, the same as a refused order.
            if (_confirmOrderCompleted != null) _confirmOrderCompleted(this, false);
        }

        private void Network_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError;

            var json = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

            var returnCode =Convert.ToInt32(json["ReturnCode"]);
            // A JSON null order key becomes an empty string.
            var orderKey = json["EvritroPayOrderKey"] == null ? "" : json["EvritroPayOrderKey"].ToString();

            if (_createOrderCompleted != null)
            {
                _createOrderCompleted(this, new CreateOrderResponseArgs { ReturnCode = returnCode, EvritroPayOrderKey = orderKey });
            }
        }

        private void Network_OnGetStringError(object sender, GetStringArgs e)
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError;
            // A network error is reported as ReturnCode -1, with no order key set.
            if (_createOrderCompleted != null) _createOrderCompleted(this, new CreateOrderResponseArgs { ReturnCode = -1 });
        }
    }
}
