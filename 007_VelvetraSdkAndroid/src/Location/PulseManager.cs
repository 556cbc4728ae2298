/*
 * Sends a snapshot of the device's battery level, position and UTC time by queuing a POST on the
 * shared background network. PulseJson builds the snapshot, and Send wraps it with identity,
 * product and device fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Velvetra.Device.Engine.Location
{
    public class PulseManager
    {    
        public void Send(string velvetraIdKey, string authToken, PulseMode pulseMode)
        {
            // DigitalSkin throws before anything is queued; every other mode proceeds.
            if (pulseMode == PulseMode.DigitalSkin)
                throw new NotImplementedException();

            // Doubled braces are literal braces in string.Format, so the result is
            // {'DevicePulseItems':[...]} holding exactly one item.
            var pulseArray = string.Format("{{'DevicePulseItems':[{0}]}}", PulseJson);

            var paramDict = new Dictionary<string, string>()
            {
                {"velvetraIdKey", velvetraIdKey},
                {"authToken", authToken},
                {"productKey", Velvetra.Device.Engine.EvritroConstants.ProductKey},
                {"deviceInfo", ManagerHelper.Hardware.DeviceSystemVersion},
                {"deviceTypeCode", Velvetra.Device.Engine.EvritroConstants.DeviceTypeCode.ToString()},
                { "deviceString", ManagerHelper.Hardware.ID},
                { "clientVersion", Velvetra.Device.Engine.EvritroConstants.ClientVersion},
                { "answerJson", pulseArray}
            };

            // The request is queued under the tag "PULSO" rather than sent, so Send returns before
            // any reply.
            ManagerHelper.BackgroundNetwork.Add(Constants.UriSavePulses, "POST", paramDict, "PULSO");
        }

        public string PulseJson
        {
            get
            {
                // Position is read without a null check, so a current position must be available;
                // coordinates use invariant culture, so they always carry a dot decimal point.
                var p = new Dictionary<string, string>()
                {           
                    {"BatteryInfo", ManagerHelper.Hardware.DeviceBatteryPercentage.ToString()},
                    {"Latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture)},
                    {"Longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture)},
                    {"Date", DateTime.Now.ToUniversalTime().ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture)}
                };

                // Double quotes become single quotes so the item matches the single-quoted wrapper
                // built in Send; a double quote inside a value is turned into a single quote too.
                return ManagerHelper.Serialization.JsonSerialize(p).Replace("\"", "'");
            }
        }        
    }
}
